/*
 * Builds the visible part of the request form in code. Its controls bind by property name to the
 * BindingContext they inherit, so typing in the search entry sets SearchText and with it the
 * suggestion search. The title comes from RequestTitle, and the comment editor is two-way bound to
 * Comment.
 */
using GARVADEX.BrokerApp.Views.Components;
using Xamarin.Forms;

namespace GARVADEX.BrokerApp.Views.Pages
{
    /// <summary>
    /// The search and comment part of the request form, bound to TellUsYourRequestViewModel.
    /// </summary>
    public class TellUsYourRequestControl : ContentView
    {
        public TellUsYourRequestControl()
        {
            var title = new Label { TextColor = (Color)Application.Current.Resources["HeadingBlack"], FontSize = (double)Application.Current.Resources["FontSize18"] };
            title.SetBinding(Label.TextProperty, "RequestTitle");
            var search = new MaterialEntry("Search Quote/Group");
            search.SetBinding(Entry.TextProperty, "SearchText");
            var comment = new Editor { Placeholder = "Comment", HeightRequest = 150, BackgroundColor = Color.White };
            comment.SetBinding(Editor.TextProperty, "Comment");
            // Hidden until DisplayCommentBox is true; its text stays bound to Comment either way.
            comment.SetBinding(IsVisibleProperty, "DisplayCommentBox");
            Content = new StackLayout { Padding = 15, Children = { title, search, comment } };
        }
    }
}
