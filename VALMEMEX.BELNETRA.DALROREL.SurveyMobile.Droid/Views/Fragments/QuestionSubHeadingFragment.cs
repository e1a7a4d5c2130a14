/*
 * Shows a sub-heading placed between questions: the constructor supplies the view model, and
 * OnCreateView inflates question_subheading bound to it.
 */
using Android.OS;
using Android.Views;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Droid.FullFragging.Fragments;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views.Fragments
{
    /// <summary>
    /// A sub-heading between questions, bound in the layout to the supplied view model.
    /// </summary>
    public class QuestionSubHeadingFragment : MvxFragment
    {
        public QuestionSubHeadingFragment(QuestionSubHeadingViewModel vm)
        {
            // Setting ViewModel makes this view model the source for every binding in the
            // sub-heading layout.
            ViewModel = vm;
            QuestionSubHeadingViewModel = vm;
        }

        /// <summary>
        /// The same instance as ViewModel, kept with its concrete type.
        /// </summary>
        protected QuestionSubHeadingViewModel QuestionSubHeadingViewModel { get; set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // The base call's view is unused; the layout is inflated without a parent and returned
            // for Android to attach.
            return this.BindingInflate(Resource.Layout.question_subheading, null);
        }
    }
}
