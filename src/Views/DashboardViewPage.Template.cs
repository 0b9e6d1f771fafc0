using System;
using GARVADEX.BrokerApp.Control;
using Xamarin.Forms;

namespace GARVADEX.BrokerApp.Views
{
    public partial class DashboardViewPage
    {
        /// <summary>
        /// The tiles of a DashboardItem: underwriting cases, inforce business and service
        /// requests. Each count opens its page with the count's filter.
        /// </summary>
        sealed partial class DashboardItemTemplateLoader
        {
            public object LoadDataTemplate()
            {
                var tiles = new StackLayout
                {
                    Padding = new Thickness(15, 10),
                    Spacing = 15,
                    Children =
                    {
                        Tile("Underwriting Cases", "UnderwritingCasesCount", root.ShowUnderwritingCases_Tapped, "all",
                            ("Pending Items", "PendingItemsCount", "pendingitems"), ("In Jeopardy", "InJeopardyCount", "jeopardy"), ("Approved", "ApprovedCasesCount", "approved")),
                        Tile("Inforce Business", "InforceBusinessCount", root.ShowInforceCases_Tapped, "All",
                            ("All Cases", "AllCasesCount", "AllCases"), ("Upcoming Renewals", "UpcomingRenewalCount", "UpComingRenewals"), ("Premium", "InforcePremiumTotal", "AllCases")),
                        Tile("Service Requests", "AllCases", root.ServiceRequest_Tapped, "All",
                            ("Active", "ActiveCase", "Active"), ("Closed", "ClosedCases", "Closed"), ("Incomplete", "IncompleteCases", "Incomplete"))
                    }
                };
                return new ViewCell { View = tiles };
            }

            static View Tile(string title, string countPath, EventHandler tapped, string filter, params (string Caption, string Path, string Filter)[] rows)
            {
                var content = new StackLayout { Children = { Row(title, countPath, tapped, filter, 20) } };
                foreach (var row in rows)
                {
                    content.Children.Add(Row(row.Caption, row.Path, tapped, row.Filter, 16));
                }
                return new RoundedContentView { CornerRadius = 15, HasShadow = false, BackgroundColor = Color.White, Padding = 15, Content = content };
            }

            static View Row(string caption, string path, EventHandler tapped, string filter, double fontSize)
            {
                var count = new Label { FontSize = fontSize, HorizontalOptions = LayoutOptions.EndAndExpand, TextColor = (Color)Application.Current.Resources["BlueColor"] };
                count.SetBinding(Label.TextProperty, path);
                var row = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children = { new Label { Text = caption, FontSize = fontSize, TextColor = (Color)Application.Current.Resources["HeadingBlack"] }, count }
                };
                var tap = new TapGestureRecognizer { CommandParameter = filter };
                tap.Tapped += tapped;
                row.GestureRecognizers.Add(tap);
                return row;
            }
        }
    }
}
