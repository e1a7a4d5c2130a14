/*
 * Dialog activity for copying a location. It shows the LocationCopyDialog layout and takes its
 * title from the view model's location name.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using Cirrious.MvvmCross.Droid.Views;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views
{
    [Activity(Label = "Copy Location", Theme = "@android:style/Theme.Holo.Light.Dialog")]
    public class LocationCopyView : MvxActivity
    {
        protected LocationCopyViewModel LocationCopyViewModel
        {
            get
            {
                return (LocationCopyViewModel)ViewModel;
            }
        }

        AutoCompleteTextView _textView;

        protected override void OnStart()
        {
            base.OnStart();
        }

        protected override void OnStop()
        {
            base.OnStop();
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.LocationCopyDialog);
            // The title reuses the asset copy title string followed by the location name, so both
            // copy dialogs share one heading text.
            Title = string.Format("{0} {1}", Resources.GetString(Resource.String.AssetCopyTitle), LocationCopyViewModel.LocationName);
        }
    }
}
