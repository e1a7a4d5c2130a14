/*
 * An Android activity that shows one action-bar tab for each assessment held by its view model and
 * keeps those tabs in step with a paging view. OnViewModelSet builds the tabs and hooks the view
 * model's assessment-added event, so assessments added later get a tab as well. Selecting a tab
 * moves the pager, and a page scroll that settles selects the matching tab. OnResume subscribes up
 * to four messenger message types on the main thread, and OnPause removes them; the handlers show
 * dialogs or toasts, or hide the keyboard. The options menu adds an assessment of an unused type
 * or deletes one, and back navigation warns while the view model reports modified assessments.
 */
using System;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

using Cirrious.CrossCore;
using Cirrious.MvvmCross.Droid.Views;
using Cirrious.MvvmCross.Plugins.Messenger;

using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views
{
    /// <summary>
    /// AdjustPan pans the window instead of resizing it when the soft keyboard opens, and the Holo
    /// Light theme provides the action bar that hosts the tabs.
    /// </summary>
    [Activity(Label = "Asset Assessments View", WindowSoftInputMode = SoftInput.AdjustPan, Theme = "@android:style/Theme.Holo.Light")]
    public class AssetAssessmentsView : MvxActivity
    {
        /// <summary>
        /// Resolved on the first OnResume or OnPause that needs it, then reused.
        /// </summary>
        protected IMvxMessenger _messenger;
        protected MvxSubscriptionToken _showAutoTextSelectionMessageToken;
        protected MvxSubscriptionToken _questionClicked;
        protected MvxSubscriptionToken _resetClicked;
        /// <summary>
        /// Holds the AssessmentSavedMessage subscription, despite its name; it is cleared in
        /// OnPause so OnResume can subscribe again.
        /// </summary>
        protected MvxSubscriptionToken _assessmentClicked;
        /// <summary>
        /// Null until OnCreateOptionsMenu runs, which is why SetDeleteOptionVisible checks it.
        /// </summary>
        private IMenuItem _deleteMenuItem;

        protected AssetAssessmentsViewModel AssetAssessmentsViewModel { get; set; }

        protected BindableViewPager Pager { get; set; }

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);
            // Tab mode makes the action bar show the tabs added by CreateTabs and AddNewTab.
            this.ActionBar.NavigationMode = ActionBarNavigationMode.Tabs;
        }

        protected override void OnResume()
        {
            base.OnResume();

            _messenger = _messenger ?? Mvx.Resolve<IMvxMessenger>();
            // The check uses the messenger's count for the message type rather than the token, so
            // any existing subscription of that type, from any subscriber, skips this one; OnPause
            // unsubscribes without clearing the token, and the count drops back to zero.
            if (_messenger.CountSubscriptionsFor<ShowAssetAssessmentQuestionAutoTextMessage>() == 0)
            {
                // The token is kept so OnPause can unsubscribe it; main-thread delivery lets the
                // handler open dialogs and touch views.
                _showAutoTextSelectionMessageToken = _messenger.SubscribeOnMainThread<ShowAssetAssessmentQuestionAutoTextMessage>(ShowAutoTextDialog);
            }

            if (_messenger.CountSubscriptionsFor<QuestionClickedMessage>() == 0)
            {
                _questionClicked = _messenger.SubscribeOnMainThread<QuestionClickedMessage>(QuestionClicked);
            }

            // The saved and reset subscriptions are guarded by the token field instead. OnPause
            // clears the field after unsubscribing, so they are re-created on a later resume.
            if (_assessmentClicked == null)
            {
                _assessmentClicked = _messenger.SubscribeOnMainThread<AssessmentSavedMessage>(AssessmentSaved);
            }

            if (_resetClicked == null)
            {
                _resetClicked = _messenger.SubscribeOnMainThread<AssessmentResetRequestMessage>(ResetClicked);
            }
        }

        protected override void OnPause()
        {
            base.OnPause();

            _messenger = _messenger ?? Mvx.Resolve<IMvxMessenger>();
            if (_showAutoTextSelectionMessageToken != null)
            {
                _messenger.Unsubscribe<ShowAssetAssessmentQuestionAutoTextMessage>(_showAutoTextSelectionMessageToken);
            }

            if (_questionClicked != null)
            {
                _messenger.Unsubscribe<QuestionClickedMessage>(_questionClicked);
            }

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
            var inflater = new MenuInflater(this);
            inflater.Inflate(Resource.Menu.asset_assessment_types_menu, menu);

            // The delete item is looked up once and shown only while at least one assessment
            // exists.
            _deleteMenuItem = menu.FindItem(Resource.Id.DeleteAssessment);
            SetDeleteOptionVisible();

            return true;
        }

        /// <summary>
        /// Runs when the menu is created and after each added tab, so the delete option appears as
        /// soon as the first assessment exists.
        /// </summary>
        private void SetDeleteOptionVisible()
        {
            if (_deleteMenuItem != null)
            {
                _deleteMenuItem.SetVisible(AssetAssessmentsViewModel.Assessments.Count > 0);
            }
        }

        /// <summary>
        /// Returning true marks the item as handled; any other id returns false so Android passes
        /// it on.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.Assesments:
                    ShowAssessmentTypesDialog();
                    return true;

                case Resource.Id.DeleteAssessment:
                    DeleteAssessment();
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// MvvmCross calls this once the view model is attached. The title joins location name and
        /// asset identifier, e.g. "North" and "A12" give "North: A12".
        /// </summary>
        protected override void OnViewModelSet()
        {
            SetContentView(Resource.Layout.AssetAssessmentsView);
            AssetAssessmentsViewModel = (AssetAssessmentsViewModel)ViewModel;
            Title = AssetAssessmentsViewModel.Location.Name + ": " + AssetAssessmentsViewModel.Asset.AssetIdentifier;
            // Later additions reach the screen only through this event, which appends a tab
            // through AddNewTab.
            AssetAssessmentsViewModel.OnAssessmentAdded += AddNewTab;
            CreateTabs();
        }

        /// <summary>
        /// The new tab is appended last and then selected at index TabCount - 1. With three tabs
        /// that is index 2, and the selection raises TabSelected, which moves the pager to that
        /// page.
        /// </summary>
        protected void AddNewTab(object sender, AssetAssessmentAddedEvent e)
        {
            ActionBar.Tab newTab = this.ActionBar.NewTab();
            newTab.SetText(e.AssessmentType.Name);
            newTab.SetIcon(Resource.Drawable.dot);
            newTab.TabSelected += TabSelected;
            newTab.TabReselected += TabReSelected;
            ActionBar.AddTab(newTab);
            this.ActionBar.SetSelectedNavigationItem(this.ActionBar.TabCount - 1);
            SetDeleteOptionVisible();
        }

        /// <summary>
        /// One tab per assessment, in list order, so each tab index equals its pager page index.
        /// DeleteAssessment also calls this after removing all tabs.
        /// </summary>
        protected void CreateTabs()
        {
            Pager = FindViewById<BindableViewPager>(Resource.Id.pager);

            foreach (var asmt in AssetAssessmentsViewModel.Assessments)
            {
                var tab = ActionBar.NewTab();
                tab.SetText(asmt.AssessmentType.Name);
                tab.SetIcon(Resource.Drawable.dot);
                tab.TabSelected += TabSelected;
                tab.TabReselected += TabReSelected;
                ActionBar.AddTab(tab);
            }

            Pager.PageScrolled += Pager_PageScrolled;
            // Only indexes above zero are selected here, because the first tab added to the action
            // bar is already selected.
            if (AssetAssessmentsViewModel.InitialTab > 0)
            {
                try
                {
                    // GetTabAt throws for an index past the last tab; the error is logged and the
                    // first tab stays selected.
                    ActionBar.SelectTab(ActionBar.GetTabAt(AssetAssessmentsViewModel.InitialTab));
                }
                catch (Exception e1)
                {
                    Log.Error("DALROREL", e1.Message);
                }
            }
        }

        /// <summary>
        /// Syncs the tab to the pager only when a scroll has settled exactly on a page, with zero
        /// offset and zero pixels, and that page has a tab. Swiping from page 1 to page 2 reports
        /// fractional offsets until Position 2 arrives with offset 0, which selects tab 2;
        /// TabSelected then sets the pager to the page it already shows.
        /// </summary>
        private void Pager_PageScrolled(object sender, ViewPager.PageScrolledEventArgs e)
        {
            if ((AssetAssessmentsViewModel.Assessments.Count > 0) && (e.PositionOffset == 0) && (e.PositionOffsetPixels == 0) && (this.ActionBar.TabCount > e.Position))
            {
                ActionBar.Tab tab = null;
                try
                {
                    tab = ActionBar.GetTabAt(e.Position);
                }
                catch (Exception ex)
                {
                    Log.Error("DALROREL", ex.Message);
                }

                if (tab != null)
                {
                    ActionBar.SelectTab(this.ActionBar.GetTabAt(e.Position));
                }
            }
        }

        /// <summary>
        /// The tab's position is used directly as the pager page, which relies on tabs and pages
        /// sharing the same order.
        /// </summary>
        private void TabSelected(object sender, ActionBar.TabEventArgs e)
        {
            var buttonSender = (ActionBar.Tab)sender;
            Pager.CurrentItem = buttonSender.Position;
        }

        /// <summary>
        /// Reselecting the current tab leaves the page unchanged.
        /// </summary>
        private void TabReSelected(object sender, ActionBar.TabEventArgs e)
        {
        }

        /// <summary>
        /// Asks for confirmation, then resets the assessment identified by the GUID carried in the
        /// message; choosing no does nothing.
        /// </summary>
        private void ResetClicked(AssessmentResetRequestMessage message)
        {
            new AlertDialog.Builder(this)
                .SetTitle(Resource.String.reset)
                .SetMessage(Resource.String.reset_assessment)
                .SetPositiveButton(Resource.String.ok, (sender, e) =>
                {
                    AssetAssessmentsViewModel.ResetAssessment(message.AssetAssessmentViewModelGuid);
                })
                .SetNegativeButton(Resource.String.no, (sender, e) => {})
                .Show();
        }

        private void QuestionClicked(QuestionClickedMessage message)
        {
            HideKeyboard();
        }

        /// <summary>
        /// The soft keyboard is hidden through the focused view's window token, so nothing happens
        /// when no view has focus. NotAlways leaves the keyboard open if it was shown as forced.
        /// </summary>
        private void HideKeyboard()
        {
            InputMethodManager manager = (InputMethodManager)GetSystemService(Context.InputMethodService);
            if (manager != null && this.CurrentFocus != null)
            {
                manager.HideSoftInputFromWindow(this.CurrentFocus.WindowToken, HideSoftInputFlags.NotAlways);
            }
        }

        /// <summary>
        /// Lists the names of unused assessment types in a chooser. The clicked index maps back
        /// into the same types list, because the adapter was built from it in the same order.
        /// </summary>
        private void ShowAssessmentTypesDialog()
        {
            var types = AssetAssessmentsViewModel.GetUnUsedAssessmentTypesForAsset();
            var adapter = new ArrayAdapter(this, Android.Resource.Layout.SimpleSpinnerDropDownItem,
                types
                    .Select(at => at.Name)
                    .ToArray());

            // An empty adapter means every type is already in use, so an explanatory dialog is
            // shown instead of the chooser.
            if (adapter.Count == 0)
            {
                new AlertDialog.Builder(this)
                    .SetTitle(Resource.String.assessment_types_add_error_title)
                    .SetMessage(Resource.String.assessment_types_add_error_message)
                    .SetPositiveButton(Resource.String.ok, (sender, e) => {})
                    .SetCancelable(true)
                    .Show();
                return;
            }

            EventHandler<DialogClickEventArgs> handler = delegate(object sender, DialogClickEventArgs e)
            {
                try
                {
                    // A failure while adding is logged and shown to the user with the exception
                    // message, and the dialog closes normally.
                    AssetAssessmentsViewModel.AddAssessment(types[e.Which].Id);
                }
                catch (Exception exception)
                {
                    Log.Error("DALROREL", exception.Message);
                    new AlertDialog.Builder(this)
                        .SetTitle(Resource.String.error)
                        .SetMessage(exception.Message)
                        .SetCancelable(true)
                        .Show();
                }
            };

            new AlertDialog.Builder(this)
                .SetTitle(Resource.String.choose_assessment_type)
                .SetAdapter(adapter, handler)
                .SetCancelable(true)
                .Show();
        }

        private void AssessmentSaved(AssessmentSavedMessage obj)
        {
            // The application context lets the toast show independently of this activity's window.
            Toast.MakeText(Application.Context, Resource.String.asset_saved_alert, ToastLength.Long).Show();
        }

        /// <summary>
        /// Hides the keyboard, then offers the auto-text entries from the message; picking one
        /// writes it into the question's Value. An empty list gives a toast instead.
        /// </summary>
        private void ShowAutoTextDialog(ShowAssetAssessmentQuestionAutoTextMessage message)
        {
            HideKeyboard();

            if (message.AutoTexts.Count() > 0)
            {
                var adapter = new ArrayAdapter(this, Android.Resource.Layout.SimpleSpinnerDropDownItem, message.AutoTexts.ToArray());

                EventHandler<DialogClickEventArgs> handler = delegate(object sender, DialogClickEventArgs e)
                {
                    // The sequence is turned into an array again and indexed by the clicked
                    // position, matching the order the adapter was filled in.
                    message.AssetQuestionViewModel.Value = message.AutoTexts.ToArray()[e.Which];
                };

                try
                {
                    // A failure while showing the dialog is logged and reported in a toast that
                    // prefixes the error string to the message.
                    new AlertDialog.Builder(this)
                        .SetTitle(Resource.String.autotext)
                        .SetAdapter(adapter, handler)
                        .SetCancelable(true)
                        .Show();
                }
                catch (Exception e)
                {
                    Log.Error("DALROREL", e.Message);
                    Toast.MakeText(this, Resources.GetString(Resource.String.error) + e.Message, ToastLength.Long).Show();
                }
            }
            else
            {
                Toast.MakeText(this, Resource.String.no_autotext_exists, ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// After confirmation the view model decides which assessment to delete and reports
        /// success. On success every tab is removed and rebuilt from the current list, and the
        /// pager returns to the first page; on failure an error dialog is shown.
        /// </summary>
        private void DeleteAssessment()
        {
            new AlertDialog.Builder(this)
                .SetTitle(Resource.String.delete_assessment)
                .SetMessage(Resource.String.delete_assessment_dialog)
                .SetPositiveButton(Resource.String.ok, (sender, e) =>
                {
                    if (AssetAssessmentsViewModel.DeleteAssessment())
                    {
                        // Rebuilding all tabs, instead of removing one, keeps tab indexes equal to
                        // pager page indexes after the list shrinks.
                        ActionBar.RemoveAllTabs();
                        CreateTabs();
                        if (ActionBar.TabCount > 0)
                        {
                            Pager.CurrentItem = 0;
                        }
                    }
                    else
                    {
                        ShowUnableToDeleteMessage();
                    }
                })
                .SetNegativeButton(Resource.String.no, (sender, e) => {})
                .Show();
        }

        private void ShowUnableToDeleteMessage()
        {
            new AlertDialog.Builder(this)
                .SetTitle(Resource.String.error)
                .SetMessage(Resource.String.cant_delete_assessment)
                .SetCancelable(true)
                .SetPositiveButton(Resource.String.ok, (sender, e) => {})
                .Show();
        }

        /// <summary>
        /// The view model returns entries for assessments that are modified. If there are any,
        /// leaving needs confirmation through a dialog; if there are none, back navigation proceeds
        /// at once.
        /// </summary>
        public override void OnBackPressed()
        {
            var invalidAssessments = AssetAssessmentsViewModel.CheckForModifiedAssessments();
            if (invalidAssessments.Count > 0)
            {
                // Entries are joined one per line, e.g. two entries become "first\r\nsecond",
                // after the prompt string. The prompt is prepended with no separator.
                var invalidAssessmentTypes = string.Join("\r\n", invalidAssessments);
                invalidAssessmentTypes = Resources.GetString(Resource.String.save_or_reset_assessments) + invalidAssessmentTypes;

                new AlertDialog.Builder(this)
                    .SetTitle(Resource.String.abandon)
                    .SetMessage(invalidAssessmentTypes)
                    .SetCancelable(true)
                    .SetPositiveButton(Resource.String.abandon_and_leave, (sender, e) =>
                    {
                        // Only the abandon button lets the base back handling close the activity;
                        // cancel keeps it open.
                        base.OnBackPressed();
                    })
                    .SetNegativeButton(Resource.String.cancelmessage, (sender, e) => {})
                    .Show();
            }
            else
            {
                base.OnBackPressed();
            }
        }
    }
}
