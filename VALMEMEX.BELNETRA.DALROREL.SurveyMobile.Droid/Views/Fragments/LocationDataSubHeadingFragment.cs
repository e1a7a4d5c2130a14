/*
 * Displays a location data sub-heading by inflating a bound layout. Its bindings resolve against
 * the view model passed to the constructor, which is also kept in a typed property.
 */
using Android.OS;
using Android.Views;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Droid.FullFragging.Fragments;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views.Fragments
{
    public class LocationDataSubHeadingFragment : MvxFragment
    {
        public LocationDataSubHeadingFragment(LocationDataSubHeadingViewModel vm)
        {
            ViewModel = vm;
            LocationDataSubHeadingViewModel = vm;
        }

        protected LocationDataSubHeadingViewModel LocationDataSubHeadingViewModel { get; set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // The result is inflated without a parent and returned for the framework to attach.
            return this.BindingInflate(Resource.Layout.view_locationdatasubheading, null);
        }
    }

}
