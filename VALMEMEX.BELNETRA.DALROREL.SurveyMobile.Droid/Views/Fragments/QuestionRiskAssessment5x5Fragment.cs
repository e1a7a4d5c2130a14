/*
 * Shows a 5x5 risk assessment question through the shared question_riskassessment layout. Only the
 * view model type set in the constructor differs from the 3x3 fragment, so the same bindings read
 * from a 5x5 view model here.
 */
using Android.OS;
using Android.Views;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Droid.FullFragging.Fragments;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views.Fragments
{
    /// <summary>
    /// A 5x5 risk assessment: severity, likelihood and the rating, bound in the layout.
    /// </summary>
    public class QuestionRiskAssessment5x5Fragment : MvxFragment
    {
        public QuestionRiskAssessment5x5Fragment(QuestionRiskAssessment5x5ViewModel vm)
        {
            // This assignment must come before inflation, because BindingInflate binds the layout
            // to whatever ViewModel holds at that moment.
            ViewModel = vm;
            QuestionRiskAssessment5x5ViewModel = vm;
        }

        /// <summary>
        /// Holds the same instance as ViewModel, typed as the 5x5 view model.
        /// </summary>
        protected QuestionRiskAssessment5x5ViewModel QuestionRiskAssessment5x5ViewModel { get; set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // Inflates with a null parent; the returned view is added to the container by Android
            // rather than here.
            return this.BindingInflate(Resource.Layout.question_riskassessment, null);
        }
    }
}
