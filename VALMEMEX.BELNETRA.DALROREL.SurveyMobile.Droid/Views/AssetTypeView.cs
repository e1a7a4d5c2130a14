/*
 * Shows the asset type selection screen as a dialog-themed MvvmCross activity. Its whole content
 * is the AssetTypeView layout, which is set right after base.OnCreate has run.
 */
namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views
{
    using Android.App;
    using Android.OS;

    using Cirrious.MvvmCross.Droid.Views;
    using Cirrious.MvvmCross.Plugins.Messenger;

    using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;

    /// <summary>
    /// The asset type view.
    /// </summary>
    [Activity(Label = "Select Asset Type", Theme = "@android:style/Theme.Holo.Light.Dialog")]
    public class AssetTypeView : MvxActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            this.SetContentView(Resource.Layout.AssetTypeView);
        }
    }
}
