/*
 * Shows one observations question: the constructor hands the supplied view model to the fragment,
 * and OnCreateView inflates the question_observations layout with its bindings set against that
 * model.
 */
using Android.OS;
using Android.Views;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Droid.FullFragging.Fragments;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views.Fragments
{
    /// <summary>
    /// An observations question with its comments and photos, bound in the layout to the supplied view model.
    /// </summary>
    public class QuestionObservationsFragment : MvxFragment
    {
        public QuestionObservationsFragment(QuestionObservationsViewModel vm)
        {
            // ViewModel is the source the layout's bindings read; the typed property below holds
            // the same object.
            ViewModel = vm;
            QuestionObservationsViewModel = vm;
        }

        protected QuestionObservationsViewModel QuestionObservationsViewModel { get; set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // The base call's view is dropped; the bound layout is returned with no parent, and
            // the fragment system adds it to the container.
            return this.BindingInflate(Resource.Layout.question_observations, null);
        }
    }
}
