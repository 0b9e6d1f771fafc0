using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XF.Material.Forms.UI.Dialogs;
using static GARVADEX.BrokerApp.Views.TellUsYourRequestPage;

namespace GARVADEX.BrokerApp.Views
{
    public partial class TellUsYourRequestPage : ContentPage
	{
		public TellUsYourRequestPage ()
		{
			// Must run before line 19, since ContextDemoList is only assigned by
			// InitializeComponent.
			InitializeComponent ();
			// Each row gets its own new ViewCell and SearchView because the factory lambda runs
			// once per created cell.
			ContextDemoList.ItemTemplate = new DataTemplate(() => new ViewCell { View = new Template.SearchView() });
		}
	}
}
