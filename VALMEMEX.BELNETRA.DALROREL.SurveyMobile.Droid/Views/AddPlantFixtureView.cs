/*
 * Hosts the add plant/fixture screen as a dialog-themed MvvmCross activity. It inflates the layout
 * and keeps a typed reference to the view model attached by the framework, and adds no other
 * behaviour of its own.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;

using Cirrious.MvvmCross.Droid.Views;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views
{
    [Activity(Label = "Add Plant/Fixture",
              Theme = "@android:style/Theme.Holo.Light.Dialog")]
    public class AddPlantFixtureView : MvxActivity
    {
        protected AddPlantFixtureViewModel AddPlantFixtureViewModel { get; set; }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.AddPlantFixtureView);

            // The cast throws InvalidCastException if the ViewModel supplied for this activity is
            // of any other type.
            AddPlantFixtureViewModel = (AddPlantFixtureViewModel)ViewModel;
        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        protected override void OnPause()
        {
            base.OnPause();
        }
    }
}
