/*
 * Launcher activity that shows the SplashScreen layout while MvvmCross starts up. NoHistory keeps
 * it off the back stack, and the screen is fixed in portrait.
 */
using Android.App;
using Android.Content.PM;
using Cirrious.MvvmCross.Droid.Views;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid
{
    [Activity(Label = "Survey Mobile", MainLauncher = true, Icon = "@drawable/ic_launcher_NL", Theme = "@style/Theme.Splash", NoHistory = true, ScreenOrientation = ScreenOrientation.Portrait)]
    public class SplashScreen
        : MvxSplashScreenActivity
    {
        public SplashScreen()
            : base(Resource.Layout.SplashScreen)
        {
        }
    }
}
