/*
 * Runs the Android screen where buildings are chosen and their surveys checked out, and reports
 * progress and errors for two operations the view model drives: loading the location list and the
 * check-out. OnCreate binds the MvvmCross view model and hooks its web-service error event. If a
 * location load is already running, it subscribes to location messages and shows a spinner. The
 * menu starts a check-out only when locations are selected; each SurveyCheckoutMessage stage then
 * moves a horizontal progress bar. The ProgressDialog property is shared by every path, and each
 * path replaces or dismisses it, while OnDestroy releases the messenger subscriptions.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Cirrious.MvvmCross.Droid.Views;
using Cirrious.MvvmCross.Plugins.Messenger;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views
{
    /// <summary>
    /// Handling Orientation and ScreenSize changes here means rotation does not recreate the
    /// activity, so OnCreate is not re-run and the dialog and subscriptions survive a rotation.
    /// </summary>
    [Activity(Label = "Check-out by Building", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, Theme = "@android:style/Theme.Holo.Light")]
    public class SelectBuildingView : MvxActivity
    {
        private SelectBuildingViewModel SelectBuildingViewModel { get; set; }
        /// <summary>
        /// Holding the token keeps the location subscription alive, since MvvmCross messenger
        /// subscriptions are weak references by default; it stays null unless OnCreate found a load
        /// in progress.
        /// </summary>
        private MvxSubscriptionToken _gotLocationsToken;
        private ProgressDialog ProgressDialog { get; set; }
        private MvxSubscriptionToken _surveyCheckoutMessageToken;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            this.SetContentView(Resource.Layout.SelectBuilding);
            // MvvmCross sets ViewModel by the time base.OnCreate returns; the cast throws if the
            // activity is bound to a different view model type.
            SelectBuildingViewModel = (SelectBuildingViewModel)ViewModel;
            // The handler moves onto the UI thread itself, so the event may be raised from any
            // thread.
            SelectBuildingViewModel.OnWebServiceError += SelectBuildingViewModel_WebServiceError;

            if(SelectBuildingViewModel.GetLocationsInProgress)
            {
                // SubscribeOnMainThread delivers GotLocationsList on the UI thread, and the ??
                // stops a second subscription while a token is already held.
                _gotLocationsToken = _gotLocationsToken ?? SelectBuildingViewModel.Messenger.SubscribeOnMainThread<GotLocationsMessage>(GotLocationsList);
                // The last two arguments make the spinner indeterminate-style text only and
                // cancelable with Back; GotLocationsList dismisses it when the result arrives.
                ProgressDialog = ProgressDialog.Show(this, Resources.GetString(Resource.String.PleaseWait), Resources.GetString(Resource.String.GetLocationsProgress), false, true);
            }
        }
        protected override void OnResume()
        {
            base.OnResume();

            //The intent to download survey has started while on the Location view
            if(SelectBuildingViewModel.CheckOutInProgress)
            {
                // The rebuilt dialog starts at 0, and earlier progress is not restored. For
                // example, a check-out already past FinishUpload shows 0 until its next stage
                // message sets 78.
                ShowProgressDialog();

                // The ?? keeps a single check-out subscription if one is still live.
                _surveyCheckoutMessageToken = _surveyCheckoutMessageToken ?? SelectBuildingViewModel.Messenger.SubscribeOnMainThread<SurveyCheckoutMessage>(CheckoutProgressUpdate);
            }
            
        }
        /// <summary>
        /// The check-out subscription is kept while the activity is not visible and released in
        /// OnDestroy, so stages and failures sent in between are still seen.
        /// </summary>
        protected override void OnPause()
        {
            // OnResume builds a fresh dialog when a check-out is still running, so the one
            // dismissed here is never shown again.
            ProgressDialogDismiss();
            
            System.GC.Collect(0);
            System.GC.Collect();
            base.OnPause();
        }

        private void ShowProgressDialog()
        {
            // The old dialog is dismissed before its reference is overwritten, otherwise it would
            // stay on screen with nothing left to close it.
            if (ProgressDialog != null)
                ProgressDialog.Dismiss();

            ProgressDialog = new ProgressDialog(this);
            ProgressDialog.SetProgressStyle(ProgressDialogStyle.Horizontal);
            // The dialog cannot be cancelled by the user; only a failure message, OnPause or
            // OnDestroy closes it.
            ProgressDialog.SetCancelable(false);
            ProgressDialog.Indeterminate = false;
            ProgressDialog.Max = 100;
            ProgressDialog.Progress = 0;
            ProgressDialog.SetTitle(Resources.GetString(Resource.String.CheckOutDialogTitle));
            ProgressDialog.SetMessage(Resources.GetString(Resource.String.PleaseWait));
            ProgressDialog.Show();
        }
        /// <summary>
        /// Maps each successful stage to a fixed percentage and message, and turns a failed message
        /// into an alert. Stages not listed leave the bar unchanged but are still logged. Complete
        /// only sets 100, so the dialog stays open. Any exception is caught and logged so it does
        /// not escape into the messenger's dispatch.
        /// </summary>
        private void CheckoutProgressUpdate(SurveyCheckoutMessage message)
        {
            try
            {
                if (message.Success)
                {
                    // The percentages rise in the order the cases appear, and each is assigned,
                    // not maximised, so a stage arriving out of order moves the bar back. For
                    // example, FinishUpload sets 75 and a later FinishZip would show 48.
                    switch (message.Stage)
                    {
                        case CheckoutStage.Start:
                            ProgressDialog.Progress = 0;
                            ProgressDialog.SetMessage(Resources.GetString(Resource.String.StartingCheckOut));
                            break;
                        case CheckoutStage.SentinelReady:
                            ProgressDialog.Progress = 25;
                            ProgressDialog.SetMessage(Resources.GetString(Resource.String.CleanTempFiles));
                            break;
                        case CheckoutStage.SentinelComplete:
                            ProgressDialog.Progress = 26;
                            ProgressDialog.SetMessage( Resources.GetString(Resource.String.SynchronizingData));
                            break;
                        case CheckoutStage.SyncStart:
                            ProgressDialog.Progress = 35;
                            ProgressDialog.SetMessage(Resources.GetString(Resource.String.SynchronizingRecords));
                            break;
                        case CheckoutStage.SyncTablesComplete:
                            ProgressDialog.Progress = 36;
                            ProgressDialog.SetMessage(Resources.GetString(Resource.String.SynchronizingFiles));
                            break;
                        case CheckoutStage.StartZip:
                            ProgressDialog.Progress = 45;
                            ProgressDialog.SetMessage(Resources.GetString(Resource.String.ZipFiles));
                            break;
                        case CheckoutStage.FinishZip:
                            ProgressDialog.Progress = 48;
                            ProgressDialog.SetMessage(Resources.GetString(Resource.String.UploadCompiledData));
                            break;

                        case CheckoutStage.FinishUpload:
                            ProgressDialog.Progress = 75;
                            ProgressDialog.SetMessage(Resources.GetString(Resource.String.SynchronizingImages));
                            break;
                        case CheckoutStage.FinishSentinelProcessing:
                            ProgressDialog.Progress = 78;
                            ProgressDialog.SetMessage(Resources.GetString(Resource.String.FinishProcessingUploadedImages));
                            break;
                        case CheckoutStage.FinishZipPhotos:
                            ProgressDialog.Progress = 94;
                            ProgressDialog.SetMessage(Resources.GetString(Resource.String.ZipUploadedImages));
                            break;
                        case CheckoutStage.FinishUploadPhotos:
                            ProgressDialog.Progress = 95;
                            ProgressDialog.SetMessage( Resources.GetString(Resource.String.UploadCompiledImages));
                            break;
                        case CheckoutStage.SentinelReady2:
                            ProgressDialog.Progress = 99;
                            ProgressDialog.SetMessage( Resources.GetString(Resource.String.FinishProcessingCompiledImages));
                            break;
                        case CheckoutStage.Complete:
                            ProgressDialog.Progress = 100;
                            ProgressDialog.SetMessage( Resources.GetString(Resource.String.Complete));
                            break;
                    }
            
                    Android.Util.Log.Info("DALROREL", string.Format("Checkout phase {0}", message.Stage.ToString()));
                }
                else
                {
                    // On failure the progress dialog is closed first so the alert carrying the
                    // view model's message is not hidden behind it.
                    if (ProgressDialog != null)
                        ProgressDialog.Dismiss();
            
                    new AlertDialog.Builder(this)
                            .SetTitle(Resource.String.Error)
                            .SetMessage(message.Message)
                            .SetPositiveButton(Resource.String.OK, (button, clickeventargs) => { return; })
                            .Show();
            
                    Android.Util.Log.Error("DALROREL", message.Message);
                }
            }
            catch(System.Exception ex)
            {
                                Android.Util.Log.Error("DALROREL", ex.Message);
            }
        }

        protected override void OnDestroy()
        {
            // The location token is only non-null if OnCreate subscribed while a load was running.
            if (_gotLocationsToken != null)
            {
                SelectBuildingViewModel.Messenger.Unsubscribe<GotLocationsMessage>(_gotLocationsToken);
            }

            if (_surveyCheckoutMessageToken != null)
            {
                SelectBuildingViewModel.Messenger.Unsubscribe<SurveyCheckoutMessage>(_surveyCheckoutMessageToken);
                _surveyCheckoutMessageToken = null;
            }

            // These messenger calls go through SelectBuildingViewModel, so they run before the
            // activity's ViewModel reference is cleared.
            SelectBuildingViewModel.UnsubscribeAllMessages();
            ViewModel = null;

            // The dialog may already be dismissed by OnPause; ProgressDialogDismiss catches any
            // exception a repeated Dismiss raises.
            ProgressDialogDismiss();

            base.OnDestroy();
        }
        
        private void GotLocationsList(GotLocationsMessage msg)
        {
            // The spinner is dismissed for every outcome. A successful result with at least one
            // location needs nothing more here, while a null or empty list and a failure each show
            // an alert.
            if (ProgressDialog != null)
                ProgressDialog.Dismiss();

            if (msg.Success)
            {
                if (msg.Locations == null || msg.Locations.Count == 0)
                {
                    new AlertDialog.Builder(this)
                        .SetTitle(Resource.String.Location)
                        .SetMessage(Resource.String.GetLocationsEmpty)
                        .SetPositiveButton(Resource.String.OK, (button, clickeventargs) => { return; })
                        .Show();
                    return;
                }
                
            }
            else
            {
                new AlertDialog.Builder(this)
                    .SetTitle(Resource.String.Error)
                    .SetMessage(msg.Message)
                    .SetPositiveButton(Resource.String.OK, (button, clickeventargs) => { return; })
                    .Show();

                Android.Util.Log.Error("DALROREL", string.Format("Error getting locations list {0}", msg.Message));
            }
        }
        private void SelectBuildingViewModel_WebServiceError(object sender, Core.WebServiceErrorEventArgs e)
        {
            // AlertDialog must be built on the UI thread, so the whole response is marshalled
            // there.
            RunOnUiThread(() =>
            {
                if (ProgressDialog != null)
                    ProgressDialog.Dismiss();

                try
                {
                    new AlertDialog.Builder(this)
                        .SetTitle("Web Service Error")
                        .SetMessage(e.Message)
                        .SetPositiveButton("OK", (button, clickeventargs) => { return; })
                        .Show();

                    Android.Util.Log.Error("DALROREL", string.Format("Web Service Error {0}",e.Message));
                }
                catch (System.Exception)
                {
                    // If the alert cannot be shown, a toast still shows the error text.
                    Toast.MakeText(this, e.Message, ToastLength.Long).Show();
                  
                }
            });
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater inflater = new MenuInflater(this);
            // The inflated menu supplies miCheckOut, the only item OnOptionsItemSelected acts on;
            // returning true lets the menu be displayed.
            inflater.Inflate(Resource.Menu.selectbuildingmenu, menu);
            return true;
        }

        private void BeginCheckOut()
        {
            // The local time is logged as day-month-year, for example 05-03-2024 14:07:09.
            Android.Util.Log.Info("DALROREL", string.Format("Attempting check-out of buildings {0}", System.DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss")));

            ShowProgressDialog();
            // Subscribing before CheckOutSurveys runs means the first Start stage message is not
            // missed; the ?? keeps repeated check-outs to one subscription.
            _surveyCheckoutMessageToken = _surveyCheckoutMessageToken ?? SelectBuildingViewModel.Messenger.SubscribeOnMainThread<SurveyCheckoutMessage>(CheckoutProgressUpdate);
            SelectBuildingViewModel.CheckOutSurveys();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.miCheckOut)
            {
                // With no locations selected, no dialog or subscription is created and only an
                // error alert appears.
                if (SelectBuildingViewModel.LocationsSelected)
                {
                    BeginCheckOut();
                }
                else
                {
                    new AlertDialog.Builder(this)
                        .SetTitle("Checkout Error")
                        .SetMessage(Resources.GetString(Resource.String.CheckOutNoSelectionMessage))
                        .SetPositiveButton("OK", (button, clickeventargs) => { return; })
                        .Show();
                    
                }
            }
            
            // True is returned for every item, so ids other than miCheckOut are also reported as
            // handled.
            return true;
        }

        /// <summary>
        /// Exceptions from Dismiss are swallowed after being logged and shown in a toast, so
        /// callers in OnPause and OnDestroy carry on to their base calls.
        /// </summary>
        public void ProgressDialogDismiss()
        {
            if (ProgressDialog != null)
            {
                try
                {
                    ProgressDialog.Dismiss();
                }
                catch (System.Exception ex)
                {
                    Android.Util.Log.Error("DALROREL", ex.Message);
                    Toast.MakeText(this, "Sorry DALROREL has encountered an error: " + ex.Message, ToastLength.Long).Show();
                }
            }
        }
    }
}
