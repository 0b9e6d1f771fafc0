using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xunit;

namespace GARVADEX.BrokerApp.Tests
{
    /// <summary>What a user does on a page: wait for it, find a view, tap it.</summary>
    public static class Ui
    {
        /// <summary>The app on a fresh navigation, its start page titled "Start".</summary>
        public static INavigation Navigation(App app)
        {
            app.MainPage = new NavigationPage(new ContentPage { Title = "Start" });
            return app.MainPage.Navigation;
        }

        public static Page Top(App app) => app.MainPage.Navigation.NavigationStack.Last();

        /// <summary>Waits up to ten seconds for the condition; data that the server is changing
        /// meanwhile is read again.</summary>
        public static async Task Until(Func<bool> condition)
        {
            bool Met()
            {
                try { return condition(); }
                catch (InvalidOperationException) { return false; }
            }
            for (var i = 0; i < 200 && !Met(); i++)
            {
                await Task.Delay(50);
            }
            Assert.True(Met(), "timed out");
        }

        public static IEnumerable<T> All<T>(Element root) where T : Element
        {
            foreach (var child in ((IElementController)root).LogicalChildren)
            {
                if (child is T found) yield return found;
                foreach (var below in All<T>(child)) yield return below;
            }
        }

        /// <summary>Leaves the field, as a user does by tapping elsewhere.</summary>
        public static void Unfocus(VisualElement element)
        {
            var key = (BindablePropertyKey)typeof(VisualElement).GetField("IsFocusedPropertyKey", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static).GetValue(null);
            element.SetValue(key, true);
            element.SetValue(key, false);
        }

        public static void Click(Button button) => ((IButtonController)button).SendClicked();

        public static void Tap(View view)
        {
            foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>())
            {
                tap.SendTapped(view);
            }
        }

        /// <summary>Taps the view (or the span of a label) whose tap carries the parameter.</summary>
        public static void TapOn(Element root, object parameter)
        {
            var taps = All<View>(root).SelectMany(v => v.GestureRecognizers.Select(g => (v, g)))
                .Concat(All<Label>(root).Where(l => l.FormattedText != null).SelectMany(l => l.FormattedText.Spans.SelectMany(s => s.GestureRecognizers.Select(g => ((View)l, g)))))
                .Where(t => t.g is TapGestureRecognizer tap && Equals(tap.CommandParameter, parameter)).ToList();
            Assert.NotEmpty(taps);
            ((TapGestureRecognizer)taps[0].g).SendTapped(taps[0].Item1);
        }
    }
}
