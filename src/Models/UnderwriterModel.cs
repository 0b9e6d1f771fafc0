using System.Collections.ObjectModel;
using GARVADEX.BrokerApp.ViewModel;

namespace GARVADEX.BrokerApp.Models
{
    /// <summary>
    /// Groups quote cases into four bindable lists plus a total for an underwriter view. Each
    /// setter goes through the base class's SetProperty instead of writing the field directly.
    /// </summary>
    public class UnderwriterModel : BaseViewModel
    {
        private ObservableCollection<QuoteModel> _pendingItemCases;
        public ObservableCollection<QuoteModel> PendingItemCases
        {
            get
            {
                return _pendingItemCases;
            }
            set
            {
                SetProperty(ref _pendingItemCases, value);
            }
        }


        private ObservableCollection<QuoteModel> _underwritingCases;

        public ObservableCollection<QuoteModel> UnderwritingCases
        {
            get { return _underwritingCases; }
            set
            {
                SetProperty(ref _underwritingCases, value);
            }
        }


        private ObservableCollection<QuoteModel> _approvedCases;

        public ObservableCollection<QuoteModel> ApprovedCases
        {
            get { return _approvedCases; }
            set
            {
                SetProperty(ref _approvedCases, value);
            }
        }
        private ObservableCollection<QuoteModel> _jeopardyCases;

        public ObservableCollection<QuoteModel> JeopardyCases
        {
            get { return _jeopardyCases; }
            set
            {
                SetProperty(ref _jeopardyCases, value);
            }
        }

        private int _total;

        /// <summary>
        /// A separate stored value. Nothing here computes it from the four collections, so callers
        /// must keep it in step.
        /// </summary>
        public int Total
        {
            get { return _total; }
            set
            {
                SetProperty(ref _total, value);
            }
        }

        /// <summary>
        /// All four collections start empty, so they are not null until a caller sets one to null.
        /// </summary>
        public UnderwriterModel()
        {
            PendingItemCases = new ObservableCollection<QuoteModel>();
            UnderwritingCases = new ObservableCollection<QuoteModel>();
            ApprovedCases = new ObservableCollection<QuoteModel>();
            JeopardyCases = new ObservableCollection<QuoteModel>();
        }
    }

    /// <summary>
    /// Has no access modifier, so it is internal to this assembly.
    /// </summary>
    class UnderwriterShareLinkModel
    {
        public string Underwriter { get; set; }
        public string ISREmail { get; set; }
        public string SharefileLink { get; set; }
    }
}
