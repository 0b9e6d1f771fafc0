using System;
using System.Collections.Generic;
using Microsoft.AppCenter.Crashes;

namespace GARVADEX.BrokerApp.Helper
{
    public static class CustomAnalytics
    {
        /// <summary>
        /// Reports an exception with the name of the call that raised it.
        /// </summary>
        public static void CustomExceptionLog(string methodName, Exception exception)
        {
            Crashes.TrackError(new Exception(methodName + ": " + exception.Message, exception));
        }
    }
}
