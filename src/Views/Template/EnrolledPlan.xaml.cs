/*
 * Reusable Xamarin.Forms content view whose layout is defined in its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GARVADEX.BrokerApp.Views.Template
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EnrolledPlan : ContentView
	{
		public EnrolledPlan ()
		{
			// Builds the XAML-declared child views, so it must run before they are used.
			InitializeComponent ();
		}
	}
}
