/*
 * Shows a non-asset standard table question. It reuses question_standardtable, so the table
 * layout's bindings resolve by name against a QuestionStandardTableNonAssetViewModel instead of
 * the asset table's view model.
 */
using Android.OS;
using Android.Views;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Droid.FullFragging.Fragments;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views.Fragments
{
    /// <summary>
    /// A non-asset standard table question; its row summary and detail link are bound in the layout.
    /// </summary>
    public class QuestionStandardTableNonAssetFragment : MvxFragment
    {
        public QuestionStandardTableNonAssetFragment(QuestionStandardTableNonAssetViewModel vm)
        {
            // The view model is set as the binding context here, before OnCreateView runs, so that
            // inflation can bind to it.
            ViewModel = vm;
            QuestionStandardTableNonAssetViewModel = vm;
        }

        /// <summary>
        /// Holds the same object as ViewModel, typed as the non-asset table view model.
        /// </summary>
        protected QuestionStandardTableNonAssetViewModel QuestionStandardTableNonAssetViewModel { get; set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // This is the same layout as the asset table fragment uses. The base view is ignored,
            // and the inflated view has no parent until Android adds it.
            return this.BindingInflate(Resource.Layout.question_standardtable, null);
        }
    }
}
