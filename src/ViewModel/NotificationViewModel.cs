/*
 * Holds the notification preference toggles for a settings page. It loads them from
 * ConfigurationDatabase when constructed and writes them back through
 * InsertUpdateNotificationSettings. The toggles form a hierarchy: AllNotificationToggle gates the
 * seven other settings, and UnderwritingNotifications further gates ApprovedCases, InJeopardy and
 * PendingItemsNeeded. When saving, any child whose parent is off is written as false, while the
 * properties in memory keep their values. GetNotifications also counts the loaded toggles that are
 * on into SelectedTotal.
 */
namespace GARVADEX.BrokerApp.ViewModel
{
    using Xamarin.Forms;

    using GARVADEX.BrokerApp.Configuration;
    using GARVADEX.BrokerApp.Views;
    using GARVADEX.BrokerApp.Configuration.Schema;

    public class NotificationViewModel : BaseViewModel
    {
        private bool allNotificationToggle;
        public bool AllNotificationToggle
        {
            get { return allNotificationToggle; }
            set { SetProperty(ref allNotificationToggle, value); }
        }

        private bool underwritingNotifications;
        public bool UnderwritingNotifications
        {
            get { return underwritingNotifications; }
            set { SetProperty(ref underwritingNotifications, value); }
        }

        private bool approvedCases;
        public bool ApprovedCases
        {
            get { return approvedCases; }
            set { SetProperty(ref approvedCases, value); }
        }

        private bool inJeopardy;
        public bool InJeopardy
        {
            get { return inJeopardy; }
            set { SetProperty(ref inJeopardy, value); }
        }

        private bool pendingItemsNeeded;
        public bool PendingItemsNeeded
        {
            get { return pendingItemsNeeded; }
            set { SetProperty(ref pendingItemsNeeded, value); }
        }
        private bool otherNotifications;
        public bool OtherNotifications
        {
            get { return otherNotifications; }
            set { SetProperty(ref otherNotifications, value); }
        }

        private bool complianceNotification;
        public bool ComplianceNotification
        {
            get { return complianceNotification; }
            set { SetProperty(ref complianceNotification, value); }
        }

        private bool accountNotification;
        public bool AccountNotification
        {
            get { return accountNotification; }
            set { SetProperty(ref accountNotification, value); }
        }

        public int PageLoadCount { get; set; }
        /// <summary>
        /// Counts the loaded toggles that are true, from 0 to 8. It is only ever added to, so
        /// calling GetNotifications again adds on top of the earlier count.
        /// </summary>
        public int SelectedTotal { get; set; }
        public NotificationViewModel()
        {
            GetNotifications();
        }

        public void InsertUpdateNotificationSettings()
        {
            // Parents gate children; for example, with All on, Underwriting off and ApprovedCases
            // on, the stored ApprovedCases is false. With All off, every other field is stored as
            // false.
            Notification notification = new Notification
            {
                AllNotification = this.AllNotificationToggle,
                UnderwritingNotifications = (this.AllNotificationToggle) ? this.UnderwritingNotifications : false,
                ApprovedCases = (this.AllNotificationToggle) ? ((this.UnderwritingNotifications) ? this.ApprovedCases : false) : false,
                InJeopardy = (this.AllNotificationToggle) ? ((this.UnderwritingNotifications) ? this.InJeopardy : false) : false,
                PendingItemsNeeded = (this.AllNotificationToggle) ? ((this.UnderwritingNotifications) ? this.PendingItemsNeeded : false) : false,
                OtherNotifications = (this.AllNotificationToggle) ? this.OtherNotifications : false,
                AccountNotification = (this.AllNotificationToggle) ? this.AccountNotification : false,
                ComplianceNotification = (this.AllNotificationToggle) ? this.ComplianceNotification : false
            };
            ConfigurationDatabase.Instance.CreateUpdateNotification(notification);
        }

        public void GetNotifications()
        {
            Notification notification = ConfigurationDatabase.Instance.GetNotificationSettings();
            // With no stored settings, every toggle keeps its false default and SelectedTotal
            // stays 0.
            if (notification != null)
            {
                AllNotificationToggle = notification.AllNotification;
                // Each toggle adds 1 when true; for example, All, Underwriting and InJeopardy on
                // with the rest off gives 3.
                SelectedTotal += AllNotificationToggle ? 1 : 0;

                UnderwritingNotifications = notification.UnderwritingNotifications;
                SelectedTotal += UnderwritingNotifications ? 1 : 0;

                ApprovedCases = notification.ApprovedCases;
                SelectedTotal += ApprovedCases ? 1 : 0;

                InJeopardy = notification.InJeopardy;
                SelectedTotal += InJeopardy ? 1 : 0;

                PendingItemsNeeded = notification.PendingItemsNeeded ;
                SelectedTotal += PendingItemsNeeded ? 1 : 0;

                AccountNotification = notification.AccountNotification;
                SelectedTotal += AccountNotification ? 1 : 0;

                ComplianceNotification = notification.ComplianceNotification;
                SelectedTotal += ComplianceNotification ? 1 : 0;

                OtherNotifications = notification.OtherNotifications;
                SelectedTotal += OtherNotifications ? 1 : 0;
            }
        }
    }
}
