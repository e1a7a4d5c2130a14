/*
 * Lists non-compliances and offers one add action in the options menu, which it hands to
 * FailureListViewModel.AddFailure. Its only lifecycle duty is to tell the view model to drop all
 * of its message subscriptions when the activity is destroyed.
 */
using System;
using System.Text;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;

using Cirrious.CrossCore;
using Cirrious.MvvmCross.Droid.Views;
using Cirrious.MvvmCross.Plugins.Messenger;

using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views
{
    [Activity(Label = "Add/Edit Non-Compliances",
              ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize,
              Theme = "@android:style/Theme.Holo.Light")]
    public class FailureListView : MvxActivity
    {
        protected FailureListViewModel FailureListViewModel { get; set; }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.FailureListView);

            Title = Resources.GetString(Resource.String.Attachments); // sets action bar title

            FailureListViewModel = (FailureListViewModel)ViewModel;     
        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        protected override void OnPause()
        {
            base.OnPause();
        }

        protected override void OnDestroy()
        {
            // The null check covers a destroy that happens before OnCreate assigned the view
            // model. The view model unsubscribes before base.OnDestroy runs.
            if (FailureListViewModel != null)
            {
                FailureListViewModel.UnsubscribeAllMessages();
            }

            base.OnDestroy();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            var menuInflater = new MenuInflater(this);
            menuInflater.Inflate(Resource.Menu.NonComplianceListMenu, menu);

            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // add new failure menu options
            if (item.ItemId == Resource.Id.menu_add)
            {
                // Adding is left entirely to the view model. Returning true marks the item as
                // handled, and any other item returns false.
                FailureListViewModel.AddFailure();

                return true;
            }

            return false;
        }

    }
}
