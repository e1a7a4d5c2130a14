/*
 * Shows a question whose kind the app does not know, through the question_unknown layout bound to
 * the view model passed in.
 */
using Android.OS;
using Android.Views;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Droid.FullFragging.Fragments;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views.Fragments
{
    /// <summary>
    /// A question of a kind the app does not know, shown as such.
    /// </summary>
    public class QuestionUnknownFragment : MvxFragment
    {
        public QuestionUnknownFragment(QuestionUnknownViewModel vm)
        {
            // Setting ViewModel makes this the binding context for the question_unknown layout.
            ViewModel = vm;
            QuestionUnknownViewModel = vm;
        }

        /// <summary>
        /// The same instance as ViewModel, typed as the unknown-question view model.
        /// </summary>
        protected QuestionUnknownViewModel QuestionUnknownViewModel { get; set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // The base view is ignored; the layout is inflated with a null parent for Android to
            // place.
            return this.BindingInflate(Resource.Layout.question_unknown, null);
        }
    }
}
