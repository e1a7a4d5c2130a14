/*
 * Shows a 3x3 risk assessment question by inflating question_riskassessment, the same layout the
 * 5x5 fragment uses. The bindings are resolved by name against whichever view model the
 * constructor set.
 */
using Android.OS;
using Android.Views;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Droid.FullFragging.Fragments;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views.Fragments
{
    /// <summary>
    /// A 3x3 risk assessment: severity, likelihood and the rating, bound in the layout.
    /// </summary>
    public class QuestionRiskAssessment3x3Fragment : MvxFragment
    {
        public QuestionRiskAssessment3x3Fragment(QuestionRiskAssessment3x3ViewModel vm)
        {
            // The view model becomes the binding context before any view exists, so the layout's
            // bindings find it when OnCreateView inflates them.
            ViewModel = vm;
            QuestionRiskAssessment3x3ViewModel = vm;
        }

        /// <summary>
        /// The same object as ViewModel, kept under its concrete 3x3 type.
        /// </summary>
        protected QuestionRiskAssessment3x3ViewModel QuestionRiskAssessment3x3ViewModel { get; set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // The base result is ignored, and the binding-aware inflate builds the view with no
            // parent attached.
            return this.BindingInflate(Resource.Layout.question_riskassessment, null);
        }
    }
}
