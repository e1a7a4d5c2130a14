// Stand-in for Microsoft.AppCenter.Crashes (the App Center service is not reachable here): records and prints to the log.
using System;
using System.Collections.Generic;

namespace Microsoft.AppCenter.Crashes
{
    public class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            AppCenter.Record("Crashes.TrackError " + (exception == null ? "(null)" : exception.GetType().Name + ": " + exception.Message) + AppCenter.Describe(properties));
        }
    }
}
