/*
 * Android screen for a list of headings. It loads its layout and title, keeps the bound view model
 * in a typed property, and turns the two action bar items into view model navigation calls for
 * adding or removing a heading.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;

using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.Droid.Views;

using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages;


namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views
{
    [Activity(Label = "Headings", ParentActivity = typeof(SurveysView), Theme = "@android:style/Theme.Holo.Light",
        ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class HeadingsView : Cirrious.MvvmCross.Droid.Views.MvxActivity
    {
        protected HeadingsViewModel HeadingsViewModel { get; set; }

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);
            
            SetContentView(Resource.Layout.HeadingsView);
            Title = Resources.GetString(Resource.String.actionbar_title_headingsview);

            // ViewModel is filled by base.OnCreate, so this cast has to come after that call.
            // OnOptionsItemSelected relies on this property being set.
            HeadingsViewModel = (HeadingsViewModel)ViewModel;
        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater inflater = new MenuInflater(this);
            inflater.Inflate(Resource.Menu.headingsview_actionbar, menu);

            return true;
        }

        /// <summary>
        /// Returning true marks the item as handled. Every other item returns false and is left to
        /// the platform.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.headingsview_menu_add:
                    HeadingsViewModel.GoToAddHeadingScreen();
                    return true;
                case Resource.Id.headingsview_menu_clear:
                    HeadingsViewModel.GoToRemoveHeadingScreen();
                    return true;
                default:
                    return false;
            }
        }
    }

}
