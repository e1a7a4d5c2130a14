/*
 * Shows the preset selection as a dialog-themed MvvmCross activity. It inflates its layout and
 * keeps a typed reference to the framework-supplied view model; no selection logic lives in this
 * class.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;

using Cirrious.MvvmCross.Droid.Views;
using Cirrious.MvvmCross.Plugins.Messenger;

using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages;

using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views
{
    [Activity(Label = "Select Preset",
              Theme = "@android:style/Theme.Holo.Light.Dialog")]
    public class SelectFailureTypeView : MvxActivity
    {
        protected SelectFailureTypeViewModel SelectFailureTypeViewModel { get; set; }


        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.SelectFailureTypeView);

            // The cast throws InvalidCastException if the attached ViewModel is of any other type.
            SelectFailureTypeViewModel = (SelectFailureTypeViewModel)ViewModel;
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
