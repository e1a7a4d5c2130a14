/*
 * Displays a location data text box by inflating a bound layout. Its bindings resolve against the
 * view model supplied to the constructor, which is kept both as ViewModel and in a typed property.
 */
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
    public class LocationDataTextBoxFragment : MvxFragment
    {
        public LocationDataTextBoxFragment(LocationDataTextBoxViewModel vm)
        {
            ViewModel = vm;
            LocationDataTextBoxViewModel = vm;
        }

        protected LocationDataTextBoxViewModel LocationDataTextBoxViewModel { get; set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // The result is inflated without a parent, so the framework attaches it to the
            // container.
            return this.BindingInflate(Resource.Layout.view_locationdatatextbox, null);
        }
    }

}
