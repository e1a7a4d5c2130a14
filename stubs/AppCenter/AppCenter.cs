// Stand-in for Microsoft.AppCenter.AppCenter (the App Center service is not reachable here): records and prints to the log.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        private static readonly List<string> _recorded = new List<string>();

        public static bool Started { get; private set; }
        public static string UserId { get; private set; }

        /// <summary>
        /// appSecret is ignored and nothing is sent, unlike the App Center SDK, which uses the
        /// secret to start sending data.
        /// </summary>
        public static void Start(string appSecret, params Type[] services)
        {
            Started = true;
            Record("Start services=" + string.Join(",", (services ?? new Type[0]).Select(t => t.Name)));
        }

        public static void SetUserId(string userId)
        {
            UserId = userId;
            Record("SetUserId " + userId);
        }

        /// <summary>The lines recorded so far, oldest first.</summary>
        public static IReadOnlyList<string> Recorded
        {
            get { lock (_recorded) return _recorded.ToList(); }
        }

        internal static void Record(string line)
        {
            lock (_recorded) _recorded.Add(line);
            Console.WriteLine("[AppCenter] " + line);
        }

        internal static string Describe(IDictionary<string, string> properties)
        {
            if (properties == null || properties.Count == 0) return string.Empty;
            return " {" + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value)) + "}";
        }
    }
}
