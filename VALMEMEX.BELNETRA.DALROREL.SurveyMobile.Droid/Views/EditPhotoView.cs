using Android.App;
using Android.OS;

using Cirrious.MvvmCross.Droid.Views;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views
{
    /// <summary>
    /// The survey's cover photo screen, opened from the survey menu over EditPhotoViewModel.
    /// </summary>
    [Activity(Label = "Cover Photo", ParentActivity = typeof(SurveyMenuView))]
    public class EditPhotoView : MvxActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.EditPhotoView);
        }
    }
}
