// Stand-in for Android.Runtime.ResourceIdManager (Mono.Android is not on this machine).
using System;
using System.Linq;
using System.Reflection;

namespace Android.Runtime
{
    /// <summary>
    /// Calls the application assembly's generated Resource.UpdateIdValues once, so that library
    /// Resource classes get the application's resource ids.
    /// </summary>
    public static class ResourceIdManager
    {
        private static bool _done;

        public static Assembly ApplicationAssembly { get; set; }

        public static void UpdateIdValues()
        {
            if (_done || ApplicationAssembly == null)
            {
                return;
            }
            _done = true;
            var resource = ApplicationAssembly.GetTypes().FirstOrDefault(t => t.Name == "Resource" && t.GetMethod("UpdateIdValues") != null);
            resource?.GetMethod("UpdateIdValues").Invoke(null, null);
        }
    }
}
