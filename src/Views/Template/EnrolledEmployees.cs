/*
 * Builds one employee's card from the model when it is constructed: a header with index and name,
 * and a hidden section of detail lines followed by one EnrolledPlan per plan. Detail values are
 * copied as text rather than bound, so later changes to the model do not show.
 */
using GARVADEX.BrokerApp.Control;
using GARVADEX.BrokerApp.Models;
using Xamarin.Forms;

namespace GARVADEX.BrokerApp.Views.Template
{
    /// <summary>
    /// An enrolled employee's card; tapping its header opens and closes the details and plans.
    /// </summary>
    public class EnrolledEmployees : ContentView
    {
        public EnrolledEmployees(EnrolledEmployeesModel employee)
        {
            BindingContext = employee;
            var heading = (Color)Application.Current.Resources["HeadingBlack"];
            var header = new Label { FontSize = 18, TextColor = heading, Text = employee.Index + ". " + employee.FullName };
            var details = new StackLayout { ClassId = "detailSection", IsVisible = false };
            // A null field gives an empty label; DOB is prefixed, so a missing date still shows
            // "DOB ".
            foreach (var line in new[] { employee.Relationship, "DOB " + employee.DOB, employee.EnrolledIn, employee.EnrollementTier, employee.DisplayPremium })
            {
                details.Children.Add(new Label { Text = line, TextColor = heading });
            }
            // plans must not be null, since the loop reads it directly.
            foreach (var plan in employee.plans)
            {
                details.Children.Add(new EnrolledPlan { BindingContext = plan });
            }
            var tap = new TapGestureRecognizer();
            // Each tap flips the section between shown and hidden.
            tap.Tapped += (s, e) => details.IsVisible = !details.IsVisible;
            header.GestureRecognizers.Add(tap);
            Content = new RoundedContentView { CornerRadius = 15, HasShadow = false, BackgroundColor = Color.White, Padding = 15, Margin = new Thickness(0, 0, 0, 10), Content = new StackLayout { Children = { header, details } } };
        }
    }
}
