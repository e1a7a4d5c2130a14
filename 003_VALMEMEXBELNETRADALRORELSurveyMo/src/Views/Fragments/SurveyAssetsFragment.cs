using Android.OS;
using Android.Views;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Droid.FullFragging.Fragments;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views.Fragments
{
    /// <summary>
    /// The assets tab of the survey assessment screen: the assets list, bound in the layout to the survey assessment view model.
    /// </summary>
    public class SurveyAssetsFragment : MvxFragment
    {
        public SurveyAssetsFragment(SurveyAssessmentViewModel vm)
        {
            ViewModel = vm;
            SurveyAssessmentViewModel = vm;
        }

        protected SurveyAssessmentViewModel SurveyAssessmentViewModel { get; set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            return this.BindingInflate(Resource.Layout.SurveyAssetsLayout, null);
        }
    }
}
