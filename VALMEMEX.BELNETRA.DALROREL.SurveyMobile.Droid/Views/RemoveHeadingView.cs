/*
 * Dialog activity asking whether to remove a heading. It shows the RemoveHeadingDialog layout with
 * the QuestionRemove string as its title.
 */
using Android.App;
using Android.OS;
using Cirrious.MvvmCross.Droid.Views;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views
{
    [Activity(Label = "Remove Heading", Theme = "@android:style/Theme.Holo.Light.Dialog")]
    public class RemoveHeadingView : MvxActivity
    {
        protected RemoveHeadingViewModel RemoveHeadingViewModel { get; set; }
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.RemoveHeadingDialog);
            Title = Resources.GetString(Resource.String.QuestionRemove);
            // The typed view model is cached only after base.OnCreate has run; before that, the
            // property is null.
            RemoveHeadingViewModel = (RemoveHeadingViewModel)ViewModel;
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
