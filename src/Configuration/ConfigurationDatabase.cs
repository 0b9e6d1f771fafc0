using System.Collections.Generic;
using System.IO;
using System.Linq;
using GARVADEX.BrokerApp.Configuration.Schema;
using Newtonsoft.Json;
using SQLite;
using Xamarin.Forms;

namespace GARVADEX.BrokerApp.Configuration
{
    /// <summary>
    /// The app's local store, on the connection that the platform's ISQLite gives.
    /// </summary>
    public class ConfigurationDatabase
    {
        private static ConfigurationDatabase _instance;
        private readonly SQLiteConnection _database;

        public static ConfigurationDatabase Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ConfigurationDatabase();
                }

                return _instance;
            }
        }

        private ConfigurationDatabase()
        {
            _database = DependencyService.Get<ISQLite>().GetConnection();
            _database.CreateTable<Login>();
            _database.CreateTable<UserLoginPreference>();
            _database.CreateTable<PostalCodes>();
            _database.CreateTable<SicCode>();
            _database.CreateTable<CarrierNetworks>();
            _database.CreateTable<CarrierLogo>();
            _database.CreateTable<Notification>();
            _database.CreateTable<SubTypeRequest>();
            _database.CreateTable<InforcePolicies>();
            _database.CreateTable<UnderwriterCases>();
            // The service-request subtypes ship with the app and fill the table when it is empty.
            if (_database.Table<SubTypeRequest>().Count() == 0)
            {
                using (var reader = new StreamReader(typeof(ConfigurationDatabase).Assembly.GetManifestResourceStream("GARVADEX.BrokerApp.Data.SubTypeRequests.json")))
                {
                    _database.InsertAll(JsonConvert.DeserializeObject<List<SubTypeRequest>>(reader.ReadToEnd()));
                }
            }
        }

        /// <summary>
        /// The stored login of the signed-in user, or null.
        /// </summary>
        public Login GetLogin()
        {
            return _database.Table<Login>().FirstOrDefault();
        }

        /// <summary>
        /// Only one login is kept: the new one replaces any stored before.
        /// </summary>
        public void SaveLogin(Login login)
        {
            _database.DeleteAll<Login>();
            _database.Insert(login);
        }

        public List<UserLoginPreference> GetUserLoginPreferences()
        {
            return _database.Table<UserLoginPreference>().ToList();
        }

        public void SaveUserLoginPreference(UserLoginPreference preference)
        {
            _database.Insert(preference);
        }

        /// <summary>
        /// Removes the stored preferences of the given LoginPreference id, or all of them when no
        /// id is given.
        /// </summary>
        public void ClearUserPreference(int loginPreferenceId = 0)
        {
            if (loginPreferenceId == 0)
            {
                _database.DeleteAll<UserLoginPreference>();
                return;
            }
            _database.Table<UserLoginPreference>().Delete(k => k.LoginPreferenceId == loginPreferenceId);
        }

        public List<PostalCodes> GetPostalCodes()
        {
            return _database.Table<PostalCodes>().ToList();
        }

        public void InsertPostalCodes(List<PostalCodes> postalCodes)
        {
            _database.InsertAll(postalCodes);
        }

        public List<SicCode> GetSicCodes()
        {
            return _database.Table<SicCode>().ToList();
        }

        public void InsertSicCodes(List<SicCode> sicCodes)
        {
            _database.InsertAll(sicCodes);
        }

        public List<CarrierNetworks> GetCarrierNetworks()
        {
            return _database.Table<CarrierNetworks>().ToList();
        }

        public void InsertCarrierNetworks(string carrierNetworkIds)
        {
            _database.Insert(new CarrierNetworks { CarrierNetworkIds = carrierNetworkIds });
        }

        public List<CarrierLogo> GetCarrierLogos()
        {
            return _database.Table<CarrierLogo>().ToList();
        }

        public void InsertCarrierLogos(List<CarrierLogo> carrierLogos)
        {
            _database.InsertAll(carrierLogos);
        }

        public Notification GetNotificationSettings()
        {
            return _database.Table<Notification>().FirstOrDefault();
        }

        /// <summary>
        /// One row of settings is kept: the first save inserts it, later ones update it.
        /// </summary>
        public void CreateUpdateNotification(Notification notification)
        {
            var stored = GetNotificationSettings();
            if (stored == null)
            {
                _database.Insert(notification);
                return;
            }
            notification.Id = stored.Id;
            _database.Update(notification);
        }

        public List<SubTypeRequest> GetSubTypeRequest()
        {
            return _database.Table<SubTypeRequest>().ToList();
        }

        /// <summary>
        /// Keeps only the latest inforce payload.
        /// </summary>
        public void InsertInforcePolicies(InforcePolicies inforcePolicies)
        {
            _database.DeleteAll<InforcePolicies>();
            _database.Insert(inforcePolicies);
        }

        /// <summary>
        /// Keeps only the latest underwriter cases payload.
        /// </summary>
        public void InsertUnderwriterCases(UnderwriterCases underwriterCases)
        {
            _database.DeleteAll<UnderwriterCases>();
            _database.Insert(underwriterCases);
        }
    }
}
