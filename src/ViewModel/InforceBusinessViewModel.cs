/*
 * Holds the state of the in-force business screen: the default in-force type, carrier logos, the
 * in-force quote model, a payment-due flag, and bindable collections of cases and filter types.
 */
using System.Collections.Generic;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.Models;
using GARVADEX.BrokerApp.ServiceClients;
using System.Collections.ObjectModel;

namespace GARVADEX.BrokerApp.ViewModel
{
    public class InforceBusinessViewModel : BaseViewModel
    {
        public InforceBusinessType DefaultInforceType { set; get; }

        /// <summary>
        /// This is a public field, so changes to it raise no property notification, and it stays
        /// null until a caller assigns it.
        /// </summary>
        public List<CarrierLogosModel> CarrierLogosModelList;
        ObservableCollection<QuoteModel> inforceCases;
        public ObservableCollection<QuoteModel> InforceCases
        {
            get { return inforceCases; }
            set
            {
                SetProperty(ref inforceCases, value);
            }
        }

        bool isPaymentDue;
        public bool IsPaymentDue
        {
            get { return isPaymentDue; }
            set
            {
                SetProperty(ref isPaymentDue, value);
            }
        }

        /// <summary>
        /// Starts null; nothing in this class loads it.
        /// </summary>
        InforceModel _inforceQuotes;
        public InforceModel InforceQuotes
        {
            get
            {
                return _inforceQuotes;
            }
            set
            {
                SetProperty(ref _inforceQuotes, value);
            }
        }

        ObservableCollection<FilterType> filterTypes;
        public ObservableCollection<FilterType> FilterTypes
        {
            get { return filterTypes; }
            set
            {
                SetProperty(ref filterTypes, value);
            }
        }

        public InforceBusinessViewModel()
        {
            // Both collections start empty rather than null, so bindings and callers can add items
            // straight away.
            InforceCases = new ObservableCollection<QuoteModel>();
            FilterTypes = new ObservableCollection<FilterType>();
        }
    }
}
