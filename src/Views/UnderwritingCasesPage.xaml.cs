/*
 * Builds the page in code: a header whose back tap binds GoToDashboard, four filter chips handled
 * by Filter_Tapped, and a carousel bound to UnderwritingCaseCollection with CaseItemTemplate
 * items.
 */
using GARVADEX.BrokerApp.Configuration;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;
using GARVADEX.BrokerApp.Control;
using XF.Material.Forms.UI;
using CarouselView.FormsPlugin.Abstractions;
using Rg.Plugins.Popup.Extensions;
using Plugin.FirebasePushNotification;

namespace GARVADEX.BrokerApp.Views
{
    public partial class UnderwritingCasesPage : ContentView
    {
        /// <summary>
        /// Assigns the FilterLayout and carousel fields; each chip's tap passes a lowercase key as
        /// CommandParameter, which differs from its ClassId.
        /// </summary>
        private void InitializeComponent()
        {
            var pageBackground = ConfigurationManager.BackgroundColor;

            BackgroundColor = pageBackground;
            HorizontalOptions = LayoutOptions.FillAndExpand;
            VerticalOptions = LayoutOptions.StartAndExpand;

            var rootLayout = new StackLayout
            {
                Padding = new Thickness(0),
                BackgroundColor = pageBackground,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var headerLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.StartAndExpand,
                BackgroundColor = (Color)Application.Current.Resources["BlueColor"],
                Padding = Device.RuntimePlatform == Device.iOS ? new Thickness(0, 39, 0, 0) : new Thickness(0)
            };

            var backButton = new RoundedContentView
            {
                CornerRadius = 32f,
                Padding = new Thickness(15)
            };
            var backTap = new TapGestureRecognizer { CommandParameter = "All" };
            backTap.SetBinding(TapGestureRecognizer.CommandProperty, "GoToDashboard");
            backButton.GestureRecognizers.Add(backTap);
            backButton.Content = new Image
            {
                Aspect = Aspect.AspectFill,
                Source = ImageSource.FromFile("icon_back.png"),
                WidthRequest = 20,
                HeightRequest = 20,
                HorizontalOptions = LayoutOptions.Start
            };
            headerLayout.Children.Add(backButton);

            var titleLayout = new StackLayout
            {
                Padding = new Thickness(0, 0, 0, 0),
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            var titleLabel = new Label
            {
                Text = "Underwriting Cases",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = (Color)Application.Current.Resources["WhiteColor"],
                FontSize = (double)Application.Current.Resources["FontSize20"],
                FontFamily = (string)Application.Current.Resources["RobotoCondensedRegular"]
            };
            titleLayout.Children.Add(titleLabel);
            headerLayout.Children.Add(titleLayout);
            rootLayout.Children.Add(headerLayout);

            var contentLayout = new StackLayout
            {
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            var bodyLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            var bodyGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(15, 20, 15, 30)
            };
            bodyGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
            bodyGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            FilterLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, 0, 0, 0)
            };
            Grid.SetRow(FilterLayout, 0);

            var allChip = new MaterialChip
            {
                ClassId = "All",
                VerticalOptions = LayoutOptions.FillAndExpand,
                IsClippedToBounds = true,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(0),
                Text = "All",
                TextColor = (Color)Application.Current.Resources["FilterTextColor"],
                FontFamily = (string)Application.Current.Resources["RobotoCondensedRegular"]
            };
            var allTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            allTap.Tapped += Filter_Tapped;
            allTap.CommandParameter = "all";
            allChip.GestureRecognizers.Add(allTap);
            FilterLayout.Children.Add(allChip);

            var approvedChip = new MaterialChip
            {
                ClassId = "Approved",
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(0),
                Text = "Approved",
                TextColor = (Color)Application.Current.Resources["FilterTextColor"],
                FontFamily = (string)Application.Current.Resources["RobotoCondensedRegular"]
            };
            var approvedTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            approvedTap.Tapped += Filter_Tapped;
            approvedTap.CommandParameter = "approved";
            approvedChip.GestureRecognizers.Add(approvedTap);
            FilterLayout.Children.Add(approvedChip);

            var jeopardyChip = new MaterialChip
            {
                ClassId = "InJeopardy",
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(0),
                Text = "In Jeopardy",
                TextColor = (Color)Application.Current.Resources["FilterTextColor"],
                FontFamily = (string)Application.Current.Resources["RobotoCondensedRegular"]
            };
            var jeopardyTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            jeopardyTap.Tapped += Filter_Tapped;
            jeopardyTap.CommandParameter = "jeopardy";
            jeopardyChip.GestureRecognizers.Add(jeopardyTap);
            FilterLayout.Children.Add(jeopardyChip);

            var pendingChip = new MaterialChip
            {
                ClassId = "PendingItem",
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(0),
                Text = "Pending items",
                TextColor = (Color)Application.Current.Resources["FilterTextColor"],
                FontFamily = (string)Application.Current.Resources["RobotoCondensedRegular"]
            };
            var pendingTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            pendingTap.Tapped += Filter_Tapped;
            pendingTap.CommandParameter = "pendingitems";
            pendingChip.GestureRecognizers.Add(pendingTap);
            FilterLayout.Children.Add(pendingChip);

            bodyGrid.Children.Add(FilterLayout);

            carousel = new CarouselViewControl();
            Grid.SetRow(carousel, 1);
            carousel.Orientation = CarouselViewOrientation.Horizontal;
            carousel.SetBinding(CarouselViewControl.PositionProperty, "SelectedPosition");
            carousel.PositionSelected += Carousel_PositionSelected;
            carousel.IndicatorsTintColor = (Color)Application.Current.Resources["BlueColor"];
            carousel.CurrentPageIndicatorTintColor = (Color)Application.Current.Resources["WhiteColor"];
            carousel.IndicatorsShape = IndicatorsShape.Circle;
            carousel.InterPageSpacing = 0;
            carousel.SetBinding(CarouselViewControl.ItemsSourceProperty, "UnderwritingCaseCollection");
            carousel.VerticalOptions = LayoutOptions.FillAndExpand;
            carousel.HorizontalOptions = LayoutOptions.FillAndExpand;
            carousel.SetBinding(VisualElement.HeightRequestProperty, "UnderwritingCarouselHeight");
            carousel.AnimateTransition = true;
            carousel.ShowIndicators = false;
            carousel.ShowArrows = true;
            carousel.ArrowsBackgroundColor = (Color)Application.Current.Resources["BlueColor"];
            carousel.ArrowsTintColor = Color.White;
            carousel.ArrowsTransparency = 1f;

            var itemTemplate = new DataTemplate();
            var templateLoader = new CaseItemTemplate
            {
                parentValues = new object[] { itemTemplate, carousel, bodyGrid, bodyLayout, contentLayout, rootLayout, this },
                root = this
            };
            ((IDataTemplate)itemTemplate).LoadTemplate = templateLoader.LoadDataTemplate;
            carousel.ItemTemplate = itemTemplate;

            bodyGrid.Children.Add(carousel);
            bodyLayout.Children.Add(bodyGrid);
            contentLayout.Children.Add(bodyLayout);
            rootLayout.Children.Add(contentLayout);

            Content = rootLayout;
        }
    }
}
