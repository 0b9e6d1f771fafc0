using GARVADEX.BrokerApp.ViewModel;
using Xamarin.Forms;

namespace GARVADEX.BrokerApp.Control
{
    /// <summary>
    /// A web view with a bindable address.
    /// </summary>
    public class MyWebView : WebView
    {
        public static readonly BindableProperty UrlProperty = BindableProperty.Create(nameof(Url), typeof(string), typeof(MyWebView));

        public string Url
        {
            get { return (string)GetValue(UrlProperty); }
            set { SetValue(UrlProperty, value); }
        }
    }

    /// <summary>
    /// The sign-in web view: each address it goes to is handed to the login view model, which
    /// takes the identity server's redirect and the end of a sign-out.
    /// </summary>
    public class MvvmWebView : MyWebView
    {
        public MvvmWebView(LoginViewModel viewModel)
        {
            Navigating += async (sender, e) => await viewModel.NavigatingCommand(e.Url);
            Navigated += async (sender, e) => await viewModel.LogoutCommand(e.Url);
        }
    }
}
