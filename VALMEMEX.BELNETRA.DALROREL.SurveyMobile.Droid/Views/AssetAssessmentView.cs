/*
 * Hosts the asset assessment screen as an MvvmCross fragment that inflates its layout with data
 * binding. A view model passed to the constructor is kept in a protected property. The
 * parameterless constructor leaves that property null.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Droid.FullFragging.Fragments;
using Cirrious.MvvmCross.Droid.Views;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views
{
    public class AssetAssessmentView : MvxFragment
    {
        protected AssetAssessmentViewModel AssetAssessmentViewModel { get; set; }

        public AssetAssessmentView()
        {
        }

        public AssetAssessmentView(AssetAssessmentViewModel assetAssessmentViewModel)
        {
            AssetAssessmentViewModel = assetAssessmentViewModel;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // The layout is inflated without a parent and returned, so the framework attaches it
            // to the container and its bindings resolve against this fragment's binding context.
            return this.BindingInflate(Resource.Layout.frag_view_assetassessment, null);
        }
    }
}
