/*
 * Shows a vertical table question. It inflates question_verticaltable, whose row summary and
 * detail link are bound to the view model the constructor receives.
 */
using Android.OS;
using Android.Views;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Droid.FullFragging.Fragments;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views.Fragments
{
    /// <summary>
    /// A vertical table question; its row summary and detail link are bound in the layout.
    /// </summary>
    public class QuestionVerticalTableFragment : MvxFragment
    {
        public QuestionVerticalTableFragment(QuestionVerticalTableViewModel vm)
        {
            // The view model must be the binding context before inflation, so that the table's
            // bindings can find it.
            ViewModel = vm;
            QuestionVerticalTableViewModel = vm;
        }

        /// <summary>
        /// Holds the same object as ViewModel, kept with its concrete vertical table type.
        /// </summary>
        protected QuestionVerticalTableViewModel QuestionVerticalTableViewModel { get; set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // The base result is dropped; the view is returned unattached, because the parent is
            // null.
            return this.BindingInflate(Resource.Layout.question_verticaltable, null);
        }
    }
}
