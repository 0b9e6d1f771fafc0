/*
 * Holds the figures a dashboard view binds to: three "new" flags, case and business counts,
 * premium and date strings, an eligibility flag and two row values. Every property pairs a private
 * backing field with a getter, and a setter that writes through SetProperty inherited from
 * BaseViewModel instead of assigning the field directly. The class does no computing or validation
 * of its own. Whatever code fills it sets each value independently, and no property is derived
 * from another.
 */
using GARVADEX.BrokerApp.ViewModel;

namespace GARVADEX.BrokerApp.Models
{
    /// <summary>
    /// Derives from BaseViewModel only to use its SetProperty helper in every setter; the class
    /// adds no behaviour beyond storing values.
    /// </summary>
    public class DashboardItem: BaseViewModel
    {
        /// <summary>
        /// Backing field that defaults to false until the setter runs, like the other two "new"
        /// flags below.
        /// </summary>
        private bool isNewPendingItem;
        public bool IsNewPendingItem
        {
            get { return isNewPendingItem; }
            set
            {
                SetProperty(ref isNewPendingItem, value);
            }
        }

        private bool isNewJeopardyCase;

        public bool IsNewJeopardyCase
        {
            get { return isNewJeopardyCase; }
            set
            {
                SetProperty(ref isNewJeopardyCase, value);
            }
        }

        private bool isNewApprovedCase;

        public bool IsNewApprovedCase
        {
            get { return isNewApprovedCase; }
            set
            {
                SetProperty(ref isNewApprovedCase, value);
            }
        }

        /// <summary>
        /// Each count defaults to 0 and accepts any int, including negatives, because no setter
        /// checks the range.
        /// </summary>
        private int underwritingCasesCount;
        public int UnderwritingCasesCount
        {
            get { return underwritingCasesCount; }
            set
            {
                SetProperty(ref underwritingCasesCount, value);
            }

        }

        private int pendingItemsCount;
        public int PendingItemsCount
        {
            get { return pendingItemsCount; }
            set
            {
                SetProperty(ref pendingItemsCount, value);
            }

        }

        private int inJeopardyCount;
        public int InJeopardyCount
        {
            get { return inJeopardyCount; }
            set
            {
                SetProperty(ref inJeopardyCount, value);
            }

        }

        private int approvedCasesCount;
        public int ApprovedCasesCount
        {
            get { return approvedCasesCount; }
            set
            {
                SetProperty(ref approvedCasesCount, value);
            }

        }

        private int inforceBusinessCount;
        public int InforceBusinessCount
        {
            get { return inforceBusinessCount; }
            set
            {
                SetProperty(ref inforceBusinessCount, value);
            }

        }

        private int upcomingRenewalCount;
        public int UpcomingRenewalCount
        {
            get { return upcomingRenewalCount; }
            set
            {
                SetProperty(ref upcomingRenewalCount, value);
            }

        }

        /// <summary>
        /// AllCasesCount and AllCases, further down, use separate fields, so setting one leaves the
        /// other unchanged.
        /// </summary>
        private int allCasesCount;
        public int AllCasesCount
        {
            get { return allCasesCount; }
            set
            {
                SetProperty(ref allCasesCount, value);
            }

        }

        private int inforcePremiumCount;
        public int InforcePremiumCount
        {
            get { return inforcePremiumCount; }
            set
            {
                SetProperty(ref inforcePremiumCount, value);
            }

        }

        /// <summary>
        /// Total is a string, so any number formatting is done by whoever sets it.
        /// </summary>
        private string total;
        public string Total
        {
            get { return total; }
            set
            {
                SetProperty(ref total, value);
            }
        }
        /// <summary>
        /// The backing field asOfDate is declared further down the class; C# allows a field to be
        /// used before its declaration in the file.
        /// </summary>
        public string AsOfDate
        {
            get { return asOfDate; }
            set
            {
                SetProperty(ref asOfDate, value);
            }

        }

        /// <summary>
        /// Starts as an empty string, whereas Total and AsOfDate stay null until they are set.
        /// </summary>
        private string inforcePremiumTotal = string.Empty;

        public string InforcePremiumTotal
        {
            get { return inforcePremiumTotal; }
            set
            {
                SetProperty(ref inforcePremiumTotal, value);
            }
        }


        private string asOfDate;

        private int allCases;
        public int AllCases
        {
            get { return allCases; }
            set
            {
                SetProperty(ref allCases, value);
            }

        }

        private int activeCase;
        public int ActiveCase
        {
            get { return activeCase; }
            set
            {
                SetProperty(ref activeCase, value);
            }

        }

        private int closedCases;
        public int ClosedCases
        {
            get { return closedCases; }
            set
            {
                SetProperty(ref closedCases, value);
            }
        }

        private int incompleteCases;
        public int IncompleteCases
        {
            get { return incompleteCases; }
            set
            {
                SetProperty(ref incompleteCases, value);
            }
        }

        /// <summary>
        /// Defaults to false, so an item reads as ineligible until a caller sets it.
        /// </summary>
        private bool isEligibleBroker;
        public bool IsEligibleBroker
        {
            get { return isEligibleBroker; }
            set
            {
                SetProperty(ref isEligibleBroker, value);
            }
        }

        /// <summary>
        /// Plain doubles that this class never derives or checks; both start at 0.
        /// </summary>
        private double requestRow1;
        public double RequestRow1
        {
            get { return requestRow1; }
            set
            {
                SetProperty(ref requestRow1, value);
            }
        }

        private double requestRow2;
        public double RequestRow2
        {
            get { return requestRow2; }
            set
            {
                SetProperty(ref requestRow2, value);
            }
        }
    }
}
