/*
 * Displays a survey data field of unrecognised type. Its bindings resolve against the
 * constructor's view model, which is stored both as ViewModel and in a typed property.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Droid.FullFragging.Fragments;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views.Fragments
{
    public class SurveyDataUnknownFragment : MvxFragment
    {
        public SurveyDataUnknownFragment(SurveyDataUnknownViewModel vm)
        {
            ViewModel = vm;
            SurveyDataUnknownViewModel = vm;
        }

        protected SurveyDataUnknownViewModel SurveyDataUnknownViewModel { get; set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // This inflates the same layout as the location data unknown-field fragment, so both
            // share one screen design.
            return this.BindingInflate(Resource.Layout.view_locationdataunknown, null);
        }
    }
}
