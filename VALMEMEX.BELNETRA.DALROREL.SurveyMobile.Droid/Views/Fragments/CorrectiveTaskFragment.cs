/*
 * Shows one corrective task row by inflating a bound layout whose bindings resolve against the
 * view model passed to the constructor.
 */
using Android.OS;
using Android.Views;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Droid.FullFragging.Fragments;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views.Fragments
{
    public class CorrectiveTaskFragment : MvxFragment
    {
        public CorrectiveTaskFragment(CorrectiveTaskRowViewModel vm)
        {
            // ViewModel is the binding source that BindingInflate uses. The typed property below
            // holds the same instance for typed access.
            ViewModel = vm;
            CorrectiveTaskRowViewModel = vm;
        }

        protected CorrectiveTaskRowViewModel CorrectiveTaskRowViewModel { get; set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            return this.BindingInflate(Resource.Layout.view_actiontaskdisplay, null);
        }
    }

}
