// Stand-in for Microsoft.AppCenter.Analytics (the App Center service is not reachable here): records and prints to the log.
using System.Collections.Generic;

namespace Microsoft.AppCenter.Analytics
{
    public class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            AppCenter.Record("Analytics.TrackEvent " + name + AppCenter.Describe(properties));
        }
    }
}
