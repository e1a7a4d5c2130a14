/*
 * Displays a location data drop-down by inflating a bound layout. Its bindings resolve against the
 * view model given to the constructor, which is stored both as ViewModel and in a typed property.
 */
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Droid.FullFragging.Fragments;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views.Fragments
{
    public class LocationDataDropDownFragment : MvxFragment
    {
        public LocationDataDropDownFragment(LocationDataDropDownViewModel vm)
        {
            ViewModel = vm;
            LocationDataDropDownViewModel = vm;
        }

        protected LocationDataDropDownViewModel LocationDataDropDownViewModel { get; set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // The layout is inflated without a parent and returned for the framework to attach to
            // the container.
            return this.BindingInflate(Resource.Layout.view_locationdatadropdown, null);
        }
    }

}
