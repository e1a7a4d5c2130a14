/*
 * Displays a yes/no survey data question by inflating a bound layout. Its bindings resolve against
 * the view model given to the constructor, which is kept in a typed property too.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Droid.FullFragging.Fragments;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views.Fragments
{
    public class SurveyDataYesNoFragment : MvxFragment
    {
        public SurveyDataYesNoFragment(SurveyDataYesNoViewModel vm)
        {
            ViewModel = vm;
            SurveyDataYesNoViewModel = vm;
        }
        protected SurveyDataYesNoViewModel SurveyDataYesNoViewModel { get; set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // The result is inflated without a parent, so the framework attaches it.
            return this.BindingInflate(Resource.Layout.view_surveydataYesNo, null);
        }
    }
}
