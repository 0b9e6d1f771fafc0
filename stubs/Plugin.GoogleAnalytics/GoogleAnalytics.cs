// Stand-in for the Plugin.GoogleAnalytics library: no analytics service here, so the tracker
// only records the views and events it is given.
using System.Collections.Generic;

namespace Plugin.GoogleAnalytics
{
    public class GoogleAnalytics
    {
        public static GoogleAnalytics Current { get; } = new GoogleAnalytics();

        public Tracker Tracker { get; } = new Tracker();
    }

    public class Tracker
    {
        public List<string> Sent { get; } = new List<string>();

        public void SendView(string view) => Sent.Add(view);

        public void SendEvent(string category, string action) => Sent.Add(category + "/" + action);
    }
}
