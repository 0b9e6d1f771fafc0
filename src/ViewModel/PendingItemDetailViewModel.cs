/*
 * Holds one pending item for a detail page. It starts with an empty PendingItemModel until a
 * caller assigns one. Its back command logs an analytics event and sends a "BackEvent" message.
 */
namespace GARVADEX.BrokerApp.ViewModel
{
    using System.Windows.Input;

    using GARVADEX.BrokerApp.Models;
    using Xamarin.Forms;
    using Plugin.GoogleAnalytics;
    public class PendingItemDetailViewModel: BaseViewModel
    {
        private PendingItemModel _pendingItem;
        public PendingItemModel PendingItem
        {
            get { return _pendingItem; }
            set { SetProperty(ref _pendingItem, value); }
        }
        public PendingItemDetailViewModel()
        {
            // Starts with an empty model, so PendingItem is not null until a caller assigns one.
            PendingItem = new PendingItemModel();
        }

        public ICommand backCommand
        {
            get
            {
                // Sent on each tap; the page subscribing to "BackEvent" does the actual navigation.
                return new Command(async () =>
                {
                    GoogleAnalytics.Current.Tracker.SendEvent("PendingItemView", "backCommand");
                    MessagingCenter.Send(new CommandMessage("Success"), "BackEvent");
                });
            }
        }
    }
}
