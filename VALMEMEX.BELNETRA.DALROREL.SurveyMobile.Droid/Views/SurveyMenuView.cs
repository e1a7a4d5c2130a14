/*
 * Android screen of survey options whose behaviour lives in SurveyMenuViewModel. It loads its
 * layout and title, keeps the typed view model, lets the view model decide on every resume whether
 * to move to the surveys screen, and hands each back press to the view model.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;

using Cirrious.MvvmCross.Droid.Views;

using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;


namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views
{

    [Activity(Label = "Survey Options", ParentActivity = typeof(SurveysView),
        ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize,
        Theme = "@android:style/Theme.Holo.Light")]
    public class SurveyMenuView : Cirrious.MvvmCross.Droid.Views.MvxActivity
    {
        protected SurveyMenuViewModel SurveyMenuViewModel { get; set; }

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.SurveyMenuView);
            Title = Resources.GetString(Resource.String.title_activity_survey_menu_view);

            // ViewModel is filled by base.OnCreate, so this cast must follow it. OnResume and
            // OnBackPressed both use the property.
            SurveyMenuViewModel = (SurveyMenuViewModel)ViewModel;

        }

        protected override void OnResume()
        {
            base.OnResume();

            // Runs on every resume, including a return from another screen, not only on first
            // display. The view model decides whether to navigate.
            SurveyMenuViewModel.GoToSurveysIfNotExists();
        }

        //===================================================================
        // Intercepts all of the back events from the different UI elements
        // Called from any return method to this view
        //===================================================================
        public override void OnBackPressed()
        {
            // base.OnBackPressed is not called, so the activity never finishes by itself. Leaving
            // the screen is entirely up to OnBack.
            SurveyMenuViewModel.OnBack();
        }
    }
}
