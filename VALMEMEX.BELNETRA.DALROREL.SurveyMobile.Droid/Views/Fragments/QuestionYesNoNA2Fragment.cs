/*
 * Displays a yes/no/N-A style question by inflating a bound layout. Its bindings resolve against
 * the view model handed to the constructor, which is stored both as ViewModel and in a typed
 * property.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Droid.FullFragging.Fragments;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views.Fragments
{
    public class QuestionYesNoNA2Fragment : MvxFragment
    {
        public QuestionYesNoNA2Fragment(QuestionYesNoNA2ViewModel vm)
        {
            ViewModel = vm;
            QuestionYesNoNA2ViewModel = vm;
        }

        protected QuestionYesNoNA2ViewModel QuestionYesNoNA2ViewModel { get; set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // The result is inflated without a parent, so the framework attaches it.
            return this.BindingInflate(Resource.Layout.view_questionYesNoNA2, null);
        }
    }

}
