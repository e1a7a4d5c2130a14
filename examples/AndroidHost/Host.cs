using System;
using System.Text;
using Android.App;
using Android.Views;
using Cirrious.MvvmCross.Droid.Platform;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid;

namespace SurveyMobile.AndroidHost
{
    /// <summary>
    /// Does what Android does when the app's icon is tapped: creates the application context (package
    /// from AndroidManifest.xml, data under SURVEYMOBILE_DEVICE_ROOT) and launches the launcher activity
    /// (SplashScreen), whose setup starts the app and shows its first screen.
    /// </summary>
    public class Host
    {
        public static readonly TimeSpan Timeout = TimeSpan.FromSeconds(30);

        private Host()
        {
        }

        /// <summary>Starts the app as a fresh process and waits until its first screen is shown.</summary>
        public static Host Start(string appFolder = null)
        {
            // A new process: no setup has run, AutoMapper holds no configuration yet, and the app
            // has no signed-in user or verified build.
            AutoMapper.Mapper.Reset();
            MvxAndroidSetupSingleton.Reset();
            VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.App.CurrentUser = null;
            VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.App.BuildNumberVerfified = false;
            Application.Create(typeof(Setup).Assembly, appFolder);
            ActivityHost.LaunchLauncher();
            var host = new Host();
            if (!host.WaitFor(() => host.Current != null && !(host.Current is SplashScreen)))
            {
                throw new TimeoutException("The first screen did not open.");
            }
            return host;
        }

        public Activity Current => ActivityHost.Current;

        /// <summary>Runs the UI queue until the condition holds; false when the time runs out.</summary>
        public bool WaitFor(Func<bool> condition)
        {
            return ActivityHost.WaitFor(condition, Timeout);
        }

        /// <summary>The screen now shown: the activity, its title and the views of its layout with their ids.</summary>
        public string Describe()
        {
            var text = new StringBuilder();
            var activity = Current;
            text.AppendLine($"{activity.GetType().Name}: {activity.Title}");
            Describe(activity, activity.ContentView, 1, text);
            return text.ToString();
        }

        private static void Describe(Activity activity, View view, int depth, StringBuilder text)
        {
            if (view == null)
            {
                return;
            }
            var id = view.Id > 0 ? " @" + activity.Resources.GetResourceEntryName(view.Id) : string.Empty;
            text.AppendLine($"{new string(' ', depth * 2)}{view.GetType().Name}{id}");
            if (view is ViewGroup group)
            {
                for (var i = 0; i < group.ChildCount; i++)
                {
                    Describe(activity, group.GetChildAt(i), depth + 1, text);
                }
            }
        }
    }
}
