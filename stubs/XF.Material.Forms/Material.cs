// Stand-in for the XF.Material.Forms library: the chip and the snackbar that the app uses,
// built from plain Xamarin.Forms views and the current page's alert.
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace XF.Material.Forms.UI
{
    /// <summary>A chip: its text and an optional action image that raises ActionImageTapped.</summary>
    public class MaterialChip : ContentView
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(MaterialChip));
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(MaterialChip), Color.Default);
        public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(MaterialChip));
        public static readonly BindableProperty ActionImageProperty = BindableProperty.Create(nameof(ActionImage), typeof(ImageSource), typeof(MaterialChip));

        public event EventHandler ActionImageTapped;

        public MaterialChip()
        {
            var label = new Label { VerticalOptions = LayoutOptions.Center };
            label.SetBinding(Label.TextProperty, new Binding(nameof(Text), source: this));
            label.SetBinding(Label.TextColorProperty, new Binding(nameof(TextColor), source: this));
            label.SetBinding(Label.FontFamilyProperty, new Binding(nameof(FontFamily), source: this));
            var action = new Image { WidthRequest = 16 };
            action.SetBinding(Image.SourceProperty, new Binding(nameof(ActionImage), source: this));
            action.SetBinding(IsVisibleProperty, new Binding(nameof(ActionImage), source: this, converter: new NotNullConverter()));
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => OnActionImageTapped();
            action.GestureRecognizers.Add(tap);
            Content = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { label, action } };
        }

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }

        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }

        public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }

        public ImageSource ActionImage { get => (ImageSource)GetValue(ActionImageProperty); set => SetValue(ActionImageProperty, value); }

        /// <summary>What a tap on the action image does.</summary>
        public void OnActionImageTapped() => ActionImageTapped?.Invoke(this, EventArgs.Empty);

        class NotNullConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) => value != null;

            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) => throw new NotSupportedException();
        }
    }
}

namespace XF.Material.Forms.UI.Dialogs
{
    public class MaterialDialog
    {
        public static MaterialDialog Instance { get; } = new MaterialDialog();

        /// <summary>Shows the message with its action on the current page; true when the action was taken.</summary>
        public Task<bool> SnackbarAsync(string message, string actionButtonText)
        {
            var page = Application.Current.MainPage;
            page = page.Navigation.NavigationStack.LastOrDefault() ?? page;
            // DisplayAlert shows a modal dialog that waits until one of its buttons is tapped. The
            // library's snackbar is instead a bar at the bottom of the page that hides itself
            // after a set time and then gives false.
            return page.DisplayAlert(string.Empty, message, actionButtonText, "Dismiss");
        }
    }
}
