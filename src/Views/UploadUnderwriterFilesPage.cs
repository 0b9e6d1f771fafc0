/*
 * Builds a page that lists the FileName of each item's Source in the view model's SelectedFiles,
 * with buttons for the commands SelectFileCommand and SubmitCommand. The submit button shows only
 * while HasFile is true. The view model is both the binding context and the holder of this page's
 * Navigation.
 */
using GARVADEX.BrokerApp.ViewModel;
using GARVADEX.BrokerApp.Views.Components;
using Xamarin.Forms;

namespace GARVADEX.BrokerApp.Views
{
    /// <summary>
    /// Attaches documents to the responses of a case's pending items.
    /// </summary>
    public class UploadUnderwriterFilesPage : ContentPage
    {
        public UploadUnderwriterFilesPage(UploadFileViewModel viewModel)
        {
            BindingContext = viewModel;
            viewModel.Navigation = Navigation;
            Title = "Attach Documents";
            // Colours are read once from the app's resources, so a missing key throws here and
            // later changes to a resource are not picked up.
            BackgroundColor = (Color)Application.Current.Resources["PageBackgroundColor"];
            var files = new StackLayout();
            BindableLayout.SetItemsSource(files, viewModel.SelectedFiles);
            BindableLayout.SetItemTemplate(files, new DataTemplate(() =>
            {
                var name = new Label { TextColor = (Color)Application.Current.Resources["HeadingBlack"] };
                // Each item of SelectedFiles is the label's binding context; an item whose Source
                // is null shows no text, since the broken path yields the default value.
                name.SetBinding(Label.TextProperty, "Source.FileName");
                return name;
            }));
            var attach = new BrokerButton("Attach the File(s)", "SelectFileCommand") { BackgroundColor = (Color)Application.Current.Resources["SecondaryColor"], TextColor = Color.White };
            var submit = new BrokerButton("Submit", "SubmitCommand") { BackgroundColor = (Color)Application.Current.Resources["PrimaryColor"], TextColor = Color.White };
            submit.SetBinding(IsVisibleProperty, "HasFile");
            Content = new StackLayout { Padding = 15, Children = { files, attach, submit } }.AddLoadingIndicator(false);
        }
    }
}
