// Stand-in for the Microsoft.AppCenter Analytics and Crashes libraries: no App Center service
// here, so both only record what they are given.
using System;
using System.Collections.Generic;

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static List<string> Events { get; } = new List<string>();

        public static void TrackEvent(string name) => Events.Add(name);
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static List<Exception> Errors { get; } = new List<Exception>();

        public static void TrackError(Exception exception) => Errors.Add(exception);
    }
}
