/*
 * Base view model for Xamarin.Forms pages that holds shared UI state: busy and refreshing flags,
 * biometric settings, button and loaded flags, connectivity and a title. Every setter goes through
 * SetProperty, which stores the new value only when it differs, runs an optional callback, then
 * raises PropertyChanged under the caller's property name. It also sends email through the
 * dashboard API, using the session username as sender.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net.NetworkInformation;
using System.Threading.Tasks;

using Plugin.Fingerprint.Abstractions;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.ServiceClients;
using GARVADEX.BrokerApp.Models;

using Xamarin.Forms;

namespace GARVADEX.BrokerApp.ViewModel
{
	public class BaseViewModel : BindableObject, INotifyPropertyChanged
	{
		#region Private members
		private bool _isInternetConnectionActive;
		bool isBusy;
		bool isDashboardRefreshing;
        bool isTouchSupported;

        bool disableBiometricPopup;

		AuthenticationType authType;

		bool isButtonEnabled = true;
		bool isLoaded = false;

		#endregion

		#region Public Properties

		public event PropertyChangedEventHandler PropertyChanged;

		public bool IsBusy {
			get { return isBusy; }
			set { SetProperty (ref isBusy, value); }
		}
		public bool IsDashboardRefreshing {
			get { return isDashboardRefreshing; }
			set { SetProperty (ref isDashboardRefreshing, value); }
		}

        public bool IsTouchSupported
        {
            get { return isTouchSupported; }
            set { SetProperty(ref isTouchSupported, value); }
        }

         public bool DisableBiometricPopup
        {
            get { return disableBiometricPopup; }
            set { SetProperty(ref disableBiometricPopup, value); }
        }




        public AuthenticationType AuthType
        {
			get { return authType; }
			set { SetProperty(ref authType, value); }
		}


		public bool IsButtonEnabled { get {return isButtonEnabled;} set {SetProperty(ref isButtonEnabled, value);} }
		public bool IsLoaded { get {return isLoaded;} set {SetProperty(ref isLoaded, value);} }

        public bool IsInternetConnectionInactive => !IsInternetConnectionActive;

        public bool IsInternetConnectionActive
        {
            get { return _isInternetConnectionActive; }
            // IsInternetConnectionInactive has no backing field of its own, so this callback
            // raises its notification. Bindings to the inverse flag then refresh whenever the
            // active flag actually changes.
            set => SetProperty(ref _isInternetConnectionActive, value, onChanged: () => 
            {
                OnPropertyChanged("IsInternetConnectionInactive");
            });
        }
		#endregion

		string title = string.Empty;
		public string Title {
			get { return title; }
			set { SetProperty(ref title, value); }
		}
		
		/// <summary>
		/// Builds the model with the sender taken from SessionManager and creates a new client for
		/// the configured dashboard base path on every call. It returns whatever the client's
		/// SendEmail reports.
		/// </summary>
		public async Task<bool> SendEmail(string toEmail, string message, string subject)
		{
			EmailModel emailModel = new EmailModel();
			emailModel.fromEmail = SessionManager.Instance.Username;
			emailModel.ToEmail = toEmail;
			emailModel.MailBody = message;
			emailModel.Subject = subject;

			DashboardApiClient apiClient = new DashboardApiClient(ConfigurationManager.DashboardApiBasePath);

			return await apiClient.SendEmail(emailModel);

		}

		protected void SetProperty<T>(
			  ref T backingStore, T value,
			  Action onChanged = null,
			  [System.Runtime.CompilerServices.CallerMemberName] string propertyname = "")
		{
			// An equal value returns early, so no callback or event fires; setting IsBusy to true
			// twice raises only one notification.
			if (EqualityComparer<T>.Default.Equals(backingStore, value))
				return;

			backingStore = value;

			// The callback runs after the field is stored but before this property's own
			// notification, so dependent properties are announced first.
			if (onChanged != null)
				onChanged();

			OnPropertyChanged(propertyname);
		}

		protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
		{
			// The handler is copied to a local so a subscriber removed between the null check and
			// Invoke cannot cause a null call.
			var changed = PropertyChanged;
			if (changed == null)
				return;

			changed.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}


		public string isNullEmpty(string param)
		{

			// Null and empty input both come back as "", and any other string is returned
			// unchanged.
			if (String.IsNullOrEmpty(param))
				return "";
			else
				return param;
		}

	}
}
