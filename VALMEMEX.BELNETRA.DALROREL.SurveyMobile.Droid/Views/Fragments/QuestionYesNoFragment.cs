using Android.OS;
using Android.Views;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Droid.FullFragging.Fragments;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views.Fragments
{
    /// <summary>
    /// A yes/no question. All of its content is bound in the layout to the supplied view model.
    /// </summary>
    public class QuestionYesNoFragment : MvxFragment
    {
        public QuestionYesNoFragment(QuestionYesNoViewModel vm)
        {
            ViewModel = vm;
            QuestionYesNoViewModel = vm;
        }

        protected QuestionYesNoViewModel QuestionYesNoViewModel { get; set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            return this.BindingInflate(Resource.Layout.question_yesnoseecomments, null);
        }
    }
}
