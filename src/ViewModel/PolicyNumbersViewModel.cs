/*
 * Supports a screen listing a quote's plans and policy numbers. The async GetPolicyNumbers fetches
 * the plans for QuoteId from the sale API into Plan and sets HasRecord and NoRecord as opposites,
 * so the view shows either the list or an empty message. The overload taking a quote fills
 * PolicyNumbers from the quote's comma-separated string without any call out. backCommand only
 * broadcasts BackEvent.
 */
using System;
using System.Linq;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.Models;
using System.Collections.ObjectModel;
using GARVADEX.BrokerApp.ServiceClients;
using System.Threading.Tasks;
using System.Windows.Input;

using Xamarin.Forms;
using Plugin.FilePicker;
using Plugin.InputKit.Shared.Controls;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Plugin.FilePicker.Abstractions;

namespace GARVADEX.BrokerApp.ViewModel
{
    public class PolicyNumbersViewModel : BaseViewModel
    {
        private bool hasRecord;
        public bool HasRecord { get { return hasRecord; } set { this.SetProperty(ref hasRecord, value); } }
        private bool noRecord;
        public bool NoRecord { get { return noRecord; } set { this.SetProperty(ref noRecord, value); } }

        ObservableCollection<Plan> plan;
        public ObservableCollection<Plan> Plan { get { return plan; } set { this.SetProperty(ref plan, value); } }

        /// <summary>
        /// Must be set before the async GetPolicyNumbers runs; it is passed to the API as is.
        /// </summary>
        public string QuoteId { get; set; }

        public PolicyNumbersViewModel()
        {
            Plan = new ObservableCollection<Plan>();
        }

        private ObservableCollection<PolicyNumberModel> _policyNumbers;

        public ObservableCollection<PolicyNumberModel> PolicyNumbers
        {
            get { return _policyNumbers; }
            set { this.SetProperty(ref _policyNumbers, value); }
        }
        public ICommand backCommand
        {
            get
            {
                return new Command(async () =>
                {
                    MessagingCenter.Send<CommandMessage>(new CommandMessage("Success"), "BackEvent");
                });
            }
        }

        public async Task GetPolicyNumbers()
        {
            // Cleared first so that a repeated load replaces the plans rather than appending to
            // them.
            Plan.Clear();
            SaleClient warrantyClient = new SaleClient(ConfigurationManager.SaleAPIBaseUrl);

            var result = await warrantyClient.GetPlansByPolicyNumbers(QuoteId);
            if (result.Count > 0)
            {
                HasRecord = true;
                NoRecord = false;

                foreach (var item in result)
                {
                    Plan.Add(item);
                }
            }
            else
            {
                HasRecord = false;
                NoRecord = true;
            }
        }
        public void GetPolicyNumbers(QuoteModel quoteModel)
        {
            PolicyNumbers.Clear();
            // Split keeps empty pieces, so "A,,B" yields A, an empty string and B; the empty one
            // is skipped, giving two rows. Spaces are not trimmed, so "A, B" gives A and " B".
            if (!String.IsNullOrEmpty(quoteModel.PolicyNumbers))
            {
                int i = 1;
                foreach (string policyNumber in quoteModel.PolicyNumbers.Split(',').ToList())
                {
                    if (!string.IsNullOrEmpty(policyNumber))
                    {
                        var _policyNumber = policyNumber;
                        PolicyNumbers.Add(new PolicyNumberModel { PolicyNumber = _policyNumber });
                        i++;
                    }
                }
            }
        }
    }
}
