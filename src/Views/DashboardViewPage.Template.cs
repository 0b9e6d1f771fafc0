/*
 * Builds the dashboard item template in code: three white rounded tiles stacked vertically. Each
 * tile is a title row in a larger font followed by three count rows. Every row binds its count
 * label to a property path of the item and wires a tap handler of root, with a filter string as
 * the command parameter. The handler learns from that parameter which filtered view to open.
 */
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
            /// <summary>
            /// Each call builds fresh controls, so every item gets its own rows. Title rows use the
            /// same handler as their rows with their own filter, and the Premium row opens the same
            /// "AllCases" filter as All Cases.
            /// </summary>
            public object LoadDataTemplate()
            {
                var tiles = new StackLayout
                {
                    Padding = new Thickness(15, 10),
                    Spacing = 15,
                    Children =
                    {
                        Tile(Row("Underwriting Cases", "UnderwritingCasesCount", root.ShowUnderwritingCases_Tapped, "all", 20),
                            Row("Pending Items", "PendingItemsCount", root.ShowUnderwritingCases_Tapped, "pendingitems", 16),
                            Row("In Jeopardy", "InJeopardyCount", root.ShowUnderwritingCases_Tapped, "jeopardy", 16),
                            Row("Approved", "ApprovedCasesCount", root.ShowUnderwritingCases_Tapped, "approved", 16)),
                        Tile(Row("Inforce Business", "InforceBusinessCount", root.ShowInforceCases_Tapped, "All", 20),
                            Row("All Cases", "AllCasesCount", root.ShowInforceCases_Tapped, "AllCases", 16),
                            Row("Upcoming Renewals", "UpcomingRenewalCount", root.ShowInforceCases_Tapped, "UpComingRenewals", 16),
                            Row("Premium", "InforcePremiumTotal", root.ShowInforceCases_Tapped, "AllCases", 16)),
                        Tile(Row("Service Requests", "AllCases", root.ServiceRequest_Tapped, "All", 20),
                            Row("Active", "ActiveCase", root.ServiceRequest_Tapped, "Active", 16),
                            Row("Closed", "ClosedCases", root.ServiceRequest_Tapped, "Closed", 16),
                            Row("Incomplete", "IncompleteCases", root.ServiceRequest_Tapped, "Incomplete", 16))
                    }
                };
                return new ViewCell { View = tiles };
            }

            /// <summary>
            /// A tile: its title row, then the rows of its counts.
            /// </summary>
            static View Tile(params View[] rows)
            {
                // Rows are added in argument order, so the first one passed appears on top.
                var content = new StackLayout();
                foreach (var row in rows)
                {
                    content.Children.Add(row);
                }
                return new RoundedContentView { CornerRadius = 15, HasShadow = false, BackgroundColor = Color.White, Padding = 15, Content = content };
            }

            /// <summary>
            /// The caption is fixed text; only the count label is bound, through path on the item's
            /// binding context.
            /// </summary>
            static View Row(string caption, string path, EventHandler tapped, string filter, double fontSize)
            {
                // EndAndExpand pushes the count to the right end of the row.
                var count = new Label { FontSize = fontSize, HorizontalOptions = LayoutOptions.EndAndExpand, TextColor = (Color)Application.Current.Resources["BlueColor"] };
                count.SetBinding(Label.TextProperty, path);
                var row = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children = { new Label { Text = caption, FontSize = fontSize, TextColor = (Color)Application.Current.Resources["HeadingBlack"] }, count }
                };
                // The filter travels as CommandParameter and reaches the handler as the tapped
                // event's Parameter.
                var tap = new TapGestureRecognizer { CommandParameter = filter };
                tap.Tapped += tapped;
                // The recognizer sits on the whole row, so tapping either the caption or the count
                // responds.
                row.GestureRecognizers.Add(tap);
                return row;
            }
        }
    }
}
