/*
 * Displays a survey data drop-down by inflating a bound layout. Its bindings resolve against the
 * view model given to the constructor, which is also kept in a typed property.
 */
using Android.OS;
using Android.Views;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Droid.FullFragging.Fragments;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views.Fragments
{
    public class SurveyDataDropDownFragment : MvxFragment
    {
        public SurveyDataDropDownFragment(SurveyDataDropDownViewModel vm)
        {
            ViewModel = vm;
            SurveyDataDropDownViewModel = vm;
        }

        protected SurveyDataDropDownViewModel SurveyDataDropDownViewModel { get; set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // The result is inflated without a parent, so the framework attaches it.
            return this.BindingInflate(Resource.Layout.view_surveydatadropdown, null);
        }
    }

}
