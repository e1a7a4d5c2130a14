/*
 * Displays a vertical-table question that is not tied to an asset. It inflates a bound layout
 * whose bindings resolve against the constructor's view model. That view model is kept both as the
 * fragment's ViewModel and in a typed property for typed access.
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
    public class QuestionVerticalTableNonAssetFragment : MvxFragment
    {
        public QuestionVerticalTableNonAssetFragment(QuestionVerticalTableNonAssetViewModel vm)
        {
            ViewModel = vm;
            QuestionVerticalTableNonAssetViewModel = vm;
        }

        protected QuestionVerticalTableNonAssetViewModel QuestionVerticalTableNonAssetViewModel { get; set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // The result is inflated without a parent, so the framework attaches it to the
            // container.
            return this.BindingInflate(Resource.Layout.view_questionverticaltablenonasset, null);
        }
    }

}
