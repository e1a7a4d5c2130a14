/*
 * Edits a non-asset assessment and reacts to messenger traffic while it is in the foreground.
 * Auto-text requests open a pick list, question clicks hide the soft keyboard, saves show a toast
 * and reset requests reset the view model. All four subscriptions are made in OnResume and removed
 * in OnPause. The close menu item deletes the assessment after confirmation and shows an error
 * dialog when the view model returns false. Back navigation warns when questions are modified.
 */
using System;
using System.Linq;
using System.Text;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Droid.Views;
using Cirrious.MvvmCross.Plugins.Messenger;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages;

using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views
{
    /// <summary>
    /// AdjustPan pans the window so the focused field stays visible above the soft keyboard,
    /// instead of resizing the layout.
    /// </summary>
    [Activity(
        Label = "Non-Asset Assessments View",
        WindowSoftInputMode = SoftInput.AdjustPan,
        Theme = "@android:style/Theme.Holo.Light")]
    public class NonAssetEditView : MvxActivity
    {
        /// <summary>
        /// Captured from menu_close when the options menu is created.
        /// </summary>
        IMenuItem _deleteMenuItem;
        protected IMvxMessenger _messenger;
        /// <summary>
        /// These two tokens are not reset to null after unsubscribing; resubscription depends on
        /// CountSubscriptionsFor instead.
        /// </summary>
        protected MvxSubscriptionToken _showAutoTextSelectionMessageToken;
        protected MvxSubscriptionToken _questionClicked;
        /// <summary>
        /// These two tokens are nulled in OnPause after unsubscribing, which lets the null checks
        /// in OnResume subscribe again.
        /// </summary>
        protected MvxSubscriptionToken _resetClicked;
        protected MvxSubscriptionToken _assessmentClicked;

        protected NonAssetEditViewModel NonAssetEditViewModel { get; set; }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.NonAssetEditView);

            NonAssetEditViewModel = (NonAssetEditViewModel)ViewModel;

            Title = NonAssetEditViewModel.Title;
        }

        protected override void OnResume()
        {
            base.OnResume();

            _messenger = _messenger ?? Mvx.Resolve<IMvxMessenger>();
            
            // show message selection dialog
            if (_messenger.CountSubscriptionsFor<ShowAssetAssessmentQuestionAutoTextMessage>() == 0)
            {
                // This subscribes only when the messenger holds no subscription of any owner for
                // this message type, so an existing listener elsewhere prevents this one. After
                // OnPause removes ours, the count returns to 0 if nothing else listens, and the
                // next resume subscribes again.
                _showAutoTextSelectionMessageToken = _messenger.SubscribeOnMainThread<ShowAssetAssessmentQuestionAutoTextMessage>(ShowAutoTextDialog);
            }

            // listen to question clicked message
            if (_messenger.CountSubscriptionsFor<QuestionClickedMessage>() == 0)
            {
                _questionClicked = _messenger.SubscribeOnMainThread<QuestionClickedMessage>(QuestionClicked);
            }

            // listen to assessment saved
            if (_assessmentClicked == null)
            {
                _assessmentClicked = _messenger.SubscribeOnMainThread<AssessmentSavedMessage>(AssessmentSaved);
            }

            // listen to assessment reset clicked
            if (_resetClicked == null)
            {                
                _resetClicked = _messenger.SubscribeOnMainThread<AssessmentResetRequestMessage>(ResetClicked);
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
            // Resolved here as well, so the unsubscribe calls below always have a messenger.
            _messenger = _messenger ?? Mvx.Resolve<IMvxMessenger>();
            
            if (_showAutoTextSelectionMessageToken != null)
            {
                _messenger.Unsubscribe<ShowAssetAssessmentQuestionAutoTextMessage>(_showAutoTextSelectionMessageToken);
            }

            // unsubscribe from message
            if (_questionClicked != null)
            {
                _messenger.Unsubscribe<QuestionClickedMessage>(_questionClicked);
            }

            // unsubscribe from assessment reset clicked token
            if (_resetClicked != null)
            {
                _messenger.Unsubscribe<AssessmentResetRequestMessage>(_resetClicked);
                _resetClicked = null;
            }

            if (_assessmentClicked != null)
            {
                _messenger.Unsubscribe<AssessmentSavedMessage>(_assessmentClicked);
                _assessmentClicked = null;
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            var menuInflater = new MenuInflater(this);
            menuInflater.Inflate(Resource.Menu.NonAssetAssessmentMenu, menu);
            _deleteMenuItem = menu.FindItem(Resource.Id.menu_close);

            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.menu_close:
                    DeleteAssessment();
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Respond to Reset Clicked message
        /// </summary>
        /// <param name="message"></param>
        private void ResetClicked(AssessmentResetRequestMessage message)
        { 
            // Resets immediately, with no confirmation dialog.
            NonAssetEditViewModel.Reset();
        }

        /// <summary>
        /// Respond to question clicked
        /// </summary>
        /// <param name="message"></param>
        private void QuestionClicked(QuestionClickedMessage message)
        {
            HideKeyboard();
        }


        private void HideKeyboard()
        {
            var imm = (InputMethodManager)GetSystemService(InputMethodService);

            if (imm != null && CurrentFocus != null)
            {
                // NotAlways hides the keyboard unless the user explicitly opened it. Nothing
                // happens when no view has focus.
                imm.HideSoftInputFromWindow(CurrentFocus.WindowToken, HideSoftInputFlags.NotAlways);
            }
        }

        private void AssessmentSaved(AssessmentSavedMessage obj)
        {
            Toast.MakeText(Application.Context, Resource.String.RecordSaved, ToastLength.Long).Show();
        }

        private void ShowAutoTextDialog(ShowAssetAssessmentQuestionAutoTextMessage message)
        {
            // Hides the keyboard before the pick list opens.
            HideKeyboard();

            // When there are no auto-texts, the user sees a NoAutoTextForQuestion toast instead of
            // an empty dialog.
            if (message.AutoTexts.Count() > 0)
            {
                var autotextAdapter = new ArrayAdapter(this, Android.Resource.Layout.SimpleSpinnerDropDownItem, message.AutoTexts.ToArray());
                EventHandler<DialogClickEventArgs> dialogClickListener = (object sender, DialogClickEventArgs e) =>
                {
                    // e.Which is the tapped row's position in an adapter built from the same
                    // sequence. For example, tapping the third row gives 2 and copies the third
                    // auto-text into the question's Value. The sequence is turned into an array
                    // again on each tap, so its order must stay the same.
                    message.AssetQuestionViewModel.Value = message.AutoTexts.ToArray()[e.Which];
                };
                // Any exception while building or showing the dialog is logged with the "DALROREL"
                // tag and shown as a toast prefixed with the Error string, instead of propagating.
                try
                {
                    new AlertDialog.Builder(this)
                      .SetTitle(Resource.String.AutotextSelection)
                      .SetAdapter(autotextAdapter, dialogClickListener)
                      .SetCancelable(true)
                      .Show();
                }
                catch (Exception e)
                {
                    Log.Error("DALROREL", e.Message);
                    Toast.MakeText(this, Resources.GetString(Resource.String.Error) + e.Message, ToastLength.Long).Show();
                }
            }
            else
            {
                Toast.MakeText(this, Resource.String.NoAutoTextForQuestion, ToastLength.Long).Show();
            }
        }

        private void DeleteAssessment()
        {
            new AlertDialog.Builder(this)
            .SetTitle(Resource.String.Delete)
            .SetMessage(Resource.String.RecordWIllBeDeleted)
            .SetPositiveButton(Resource.String.OK, (sender, e) =>
            {
                // A false return means the view model did not delete the assessment, and a second
                // dialog with the RecordHasFailures text follows.
                if (NonAssetEditViewModel.DeleteAssessment() == false)
                {
                    ShowUnableToDeleteMessage();
                }                
            })
            .SetNegativeButton(Resource.String.Cancel, (sender, e) =>
            {
                return;
            })
            .Show();  
        }

        private void ShowUnableToDeleteMessage()
        {
            // Information only; OK just closes the dialog.
            new AlertDialog.Builder(this)
            .SetTitle(Resource.String.Error)
            .SetMessage(Resource.String.RecordHasFailures)
            .SetCancelable(true)
            .SetPositiveButton(Resource.String.OK, (sender, e) =>
            {
                return;
            })
            .Show();
        }

        public override void OnBackPressed()
        {
            // CheckForModifiedQuestions returns a count. Any value above zero, such as 2 edited
            // answers, brings up the unsaved-changes dialog.
            var modifiedCount = NonAssetEditViewModel.CheckForModifiedQuestions();

            // if record modified, ask user if they want to leave and lose changes
            if (modifiedCount > 0)
            {
                new AlertDialog.Builder(this)
                .SetTitle(Resource.String.Unsaved)
                .SetMessage(Resource.String.LoseChanges)
                .SetCancelable(true)
                .SetPositiveButton(Resource.String.Yes, (sender, e) =>
                {
                    // The activity closes only after Yes; No or cancelling keeps the edits.
                    base.OnBackPressed();
                })
                .SetNegativeButton(Resource.String.No, (sender, e) =>
                {
                    // do nothing
                })
                .Show();
            }
            else
            {
                base.OnBackPressed();
            }
        }
    }

}
