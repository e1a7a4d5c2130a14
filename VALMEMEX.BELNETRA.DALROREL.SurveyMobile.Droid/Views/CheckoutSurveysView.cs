/*
 * Runs the survey check-out screen. It loads the client list, lets the user choose a client so
 * that the view model can fetch that client's surveys, then checks out the selected surveys while
 * a progress bar follows the stages the view model reports. Requests go to
 * CheckoutSurveysViewModel, and answers come back as messenger messages handled on the main thread
 * through subscription tokens kept in fields. One ProgressDialog property is shared by the loading
 * spinner, the check-out bar and the error paths, so each path dismisses it before replacing it or
 * reporting. The Android lifecycle sets the order: OnCreate binds the view model, OnStart loads
 * clients or closes the screen, OnResume and OnPause attach and drop progress tracking, and
 * OnDestroy releases the remaining subscriptions.
 */
namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Android.App;
    using Android.Content;
    using Android.Content.PM;
    using Android.OS;
    using Android.Util;
    using Android.Views;
    using Android.Widget;

    using Cirrious.MvvmCross.Binding.Droid.Views;
    using Cirrious.MvvmCross.Droid.Views;
    using Cirrious.MvvmCross.Plugins.Messenger;

    using Microsoft.AppCenter.Analytics;
    using Microsoft.AppCenter.Crashes;

    using VALMEMEX.BELNETRA.DALROREL.DTO;
    using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core;
    using Resource = VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Resource;
    using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages;
    using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;
    using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Helpers;

    using ServiceStack;

    /// <summary>
    /// The check out surveys view.
    /// </summary>
    [Activity(Label = "Check Out Surveys", Theme = "@android:style/Theme.Holo.Light", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class CheckoutSurveysView : MvxActivity
    {
        /// <summary>
        /// Each token is null until its subscription is made; the ?? at every subscribe site stops
        /// a message type from being subscribed twice.
        /// </summary>
        private MvxSubscriptionToken _buildNumberVerifiedToken;
        private MvxSubscriptionToken _getClientsMessageToken;
        /// <summary>
        /// Progress subscription; unlike the two above, it is dropped in OnPause and made again in
        /// OnResume or BeginCheckOut.
        /// </summary>
        private MvxSubscriptionToken _surveyCheckoutMessageToken;

        /// <summary>
        /// Set once in OnCreate from the MvvmCross ViewModel; every handler reads the view model
        /// through this property.
        /// </summary>
        private CheckoutSurveysViewModel CheckoutSurveysViewModel { get; set; }

        /// <summary>
        /// The client last picked in the selection dialog; its Id is what GetSurveysForClient
        /// receives.
        /// </summary>
        private ClientDTO Client { get; set; }

        /// <summary>
        /// Holds whichever dialog is current: the spinner from GetClientList or the horizontal bar
        /// from ShowProgressDialog.
        /// </summary>
        private ProgressDialog ProgressDialog { get; set; }

        private void CheckoutSurveysViewModel_OnWebServiceError(object sender, WebServiceErrorEventArgs e)
        {
            // The dialog work is posted with RunOnUiThread, so it runs on the UI thread whichever
            // thread raised the event.
            RunOnUiThread(
                () =>
                    {
                        if (this.ProgressDialog != null)
                        {
                            this.ProgressDialog.Dismiss();
                        }

                        // If building or showing the alert throws, the message still reaches the
                        // user as a long toast, and the exception goes to Crashes.
                        try
                        {
                            new AlertDialog.Builder(this).SetTitle("Web Service Error").SetMessage(e.Message).SetPositiveButton("OK", delegate { }).Show();
                            Log.Error("DALROREL", $"Web Service Error {e.Message}");
                        }
                        catch (Exception x)
                        {
                            Toast.MakeText(this, e.Message, ToastLength.Long).Show();
                            Crashes.TrackError(x);
                        }
                    });
        }

        /// <summary>
        /// This method obtains the clients with outstanding surveys to checkout
        /// </summary>
        private void GetClientList()
        {
            // Runs only while Clients is null, so a restart after a successful load keeps the
            // current list and does not request it again.
            if (this.CheckoutSurveysViewModel.Clients == null)
            {
                // Listen for the results of the request
                this._getClientsMessageToken = this._getClientsMessageToken
                                               ?? this.CheckoutSurveysViewModel.Messenger
                                                   .SubscribeOnMainThread<GotClientsMessage>(this.GotClientList);
                // Both handlers are subscribed before GetClients is called, so replies sent during
                // the request have a listener.
                this._buildNumberVerifiedToken = this._buildNumberVerifiedToken ?? this.CheckoutSurveysViewModel.Messenger
                                                                            .SubscribeOnMainThread<
                                                                                BuildNumberVerifiedMessage>(
                                                                                this.BuildVerified);

                this.CheckoutSurveysViewModel.GetClients();
                // Shown after the request starts, not indeterminate and cancelable by the user;
                // GotClientList, or BuildVerified on failure, dismisses it.
                this.ProgressDialog = ProgressDialog.Show(
                    this,
                    this.Resources.GetString(Resource.String.please_wait),
                    this.Resources.GetString(Resource.String.loading_data),
                    false,
                    true);
            }
        }

        /// <summary>
        /// Acts only on a failed build check: the spinner is closed and the message shown. On
        /// success the spinner is left for GotClientList to close.
        /// </summary>
        private void BuildVerified(BuildNumberVerifiedMessage message)
        {
            if (!message.Success)
            {
                if (this.ProgressDialog != null)
                {
                    this.ProgressDialog.Dismiss();
                }

                new AlertDialog.Builder(this).SetTitle(Resource.String.warning)
                    .SetMessage(message.Message)
                    .SetPositiveButton(Resource.String.ok, delegate { })
                    .Show();
            }
        }

        /// <summary>
        /// This callback is fired by the viewmodel once the list of clients is retrieved
        /// </summary>
        private void GotClientList(GotClientsMessage message)
        {
            // The spinner closes whatever the outcome.
            if (this.ProgressDialog != null)
            {
                this.ProgressDialog.Dismiss();
            }

            // Success alone is not enough: a success that carries a non-empty Message is treated
            // as a failure, and that message is shown as a warning.
            if (message.Success && string.IsNullOrEmpty(message.Message))
            {
                var selectClientButton = this.FindViewById<Button>(Resource.Id.SelectClientButton);

                selectClientButton.Text = this.Resources.GetString(Resource.String.select);

                // Which is the row index in the names array; that array is built from Clients in
                // the same order, so it picks the matching client.
                EventHandler<DialogClickEventArgs> dialogClickHandler = delegate(object dialog, DialogClickEventArgs dialogClickEvent)
                    {
                        // Base 0 - Base 0
                        this.Client = this.CheckoutSurveysViewModel.Clients[dialogClickEvent.Which];
                        this.CheckoutSurveysViewModel.GetSurveysForClient(this.Client.Id);
                    };

                Helper.SetUpButtonListSelect(
                    this,
                    selectClientButton,
                    this.Resources.GetString(Resource.String.select_client),
                    this.CheckoutSurveysViewModel.Clients.Select(c => c.Name).ToArray(),
                    dialogClickHandler);
            }            else
            {
                // The warning shows whatever Message the view model sent, which may be empty when
                // Success was false.
                new AlertDialog.Builder(this).SetTitle(Resource.String.warning)
                    .SetMessage(message.Message)
                    .SetPositiveButton(Resource.String.ok, delegate { })
                    .Show();
                Log.Error("DALROREL", $"Error getting clients list {message.Message}");
            }
        }
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            this.SetContentView(Resource.Layout.CheckoutSurveysView);

            this.Title = this.Resources.GetString(Resource.String.part1_check_out);

            // OnWebServiceError is wired here, before OnStart can make any request.
            this.CheckoutSurveysViewModel = (CheckoutSurveysViewModel)this.ViewModel;
            this.CheckoutSurveysViewModel.OnWebServiceError += this.CheckoutSurveysViewModel_OnWebServiceError;
            var listView = this.FindViewById<MvxListView>(Resource.Id.SurveyListView);

            if (listView != null)
            {
                // Registering the list makes a long press on a survey row call
                // OnCreateContextMenu.
                this.RegisterForContextMenu(listView);
            }
            
        }

        /// <summary>
        /// OnStart decides among three states: a finished check-out closes the screen, a running
        /// one is left to OnResume, which shows its progress again, and otherwise the client list
        /// is loaded.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();

            // Finish is followed by return, so a completed check-out never starts a new client
            // request.
            if (CheckoutSurveysViewModel.BuildingCheckOutComplete)
            {
                this.Finish();
                return;
            }

            if (!CheckoutSurveysViewModel.CheckOutInProgress)
            {
                this.GetClientList();
            }
        }

        protected override void OnResume()
        {
            base.OnResume();

            // A fresh bar starts at 0 and jumps to the right value when the next stage message
            // arrives; the subscription dropped in OnPause is made again here.
            if (CheckoutSurveysViewModel.CheckOutInProgress)
            {
                ShowProgressDialog();

                this._surveyCheckoutMessageToken = this._surveyCheckoutMessageToken
                                                   ?? this.CheckoutSurveysViewModel.Messenger
                                                       .SubscribeOnMainThread<SurveyCheckoutMessage>(
                                                           this.CheckoutProgressUpdate);
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            var menuInflater = new MenuInflater(this);
            // SelectTypeMenu supplies the selectMenuItem entry that starts check-out.
            menuInflater.Inflate(Resource.Menu.SelectTypeMenu, menu);
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.selectMenuItem)
            {
                // Check-out needs at least one selected survey; otherwise only a warning is shown.
                if (CheckoutSurveysViewModel.SurveysSelected)
                {
                    // CheckForNullAssets returns true when it has shown its warning, and
                    // BeginCheckOut then runs only if the user presses OK; with no null assets it
                    // runs straight away. BeginCheckOut ignores its position, so 0 only fills the
                    // parameter.
                    if (!CheckForNullAssets(BeginCheckOut, 0))
                        BeginCheckOut(0);
                }
                else
                {
                    new AlertDialog.Builder(this).SetTitle("Checkout Error")
                        .SetMessage(Resources.GetString(Resource.String.checkoutWarning))
                        .SetPositiveButton("OK", delegate { })
                        .Show();
                }
            }

            // Reports every menu item as handled, including items other than selectMenuItem.
            return true;
        }

        /// <summary>
        /// Used by both the options menu and the context menu, so either action can wait behind the
        /// same warning, with position passed unchanged to the OK handler. Example: surveys S1 and
        /// S2 with null assets are joined as "S1\r\nS2" and placed into the warning text. Returns
        /// true when the dialog now holds the decision, false when the caller should go ahead
        /// itself.
        /// </summary>
        private bool CheckForNullAssets(Action<int> okToContinueAction, int position)
        {
            var surveysWithNullAssets = CheckoutSurveysViewModel.SurveysSelectedWithNullAssets;

            if (surveysWithNullAssets.Count > 0)
            {
                var message = string.Format(Resources.GetString(Resource.String.null_asset_warning_text), string.Join("\r\n", surveysWithNullAssets));
                Log.Info("DALROREL", "Null assets found for survey!");

                new AlertDialog.Builder(this).SetTitle(Resource.String.null_asset_warning_title)
                    .SetMessage(message)
                    .SetPositiveButton(
                        Resources.GetString(Resource.String.ok),
                        delegate { okToContinueAction.Invoke(position); })
                    .SetNegativeButton(
                        Resources.GetString(Resource.String.cancel),
                        delegate { })
                    .Show();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Order matters. The bar and the progress subscription are set up before CheckOutSurveys
        /// starts, so early stage messages have a dialog and a listener. GetExistingImages fills
        /// each selected survey's Folder and FilesAlreadyOnDevice before the view model starts its
        /// work.
        /// </summary>
        private void BeginCheckOut(int position)
        {
            Log.Info("DALROREL", $"Attempting check-out {DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss")}");

            this.ShowProgressDialog();

            this._surveyCheckoutMessageToken = this._surveyCheckoutMessageToken
                                               ?? this.CheckoutSurveysViewModel.Messenger
                                                   .SubscribeOnMainThread<SurveyCheckoutMessage>(
                                                       this.CheckoutProgressUpdate);
            this.GetExistingImages();

            this.CheckoutSurveysViewModel.CheckOutSurveys();
        }

        /// <summary>
        /// position is the list row from the context menu and indexes SurveyAndSites directly.
        /// </summary>
        private void SelectBuildings(int position)
        {
            this.CheckoutSurveysViewModel.GetBuildingsForSiteId(this.CheckoutSurveysViewModel.SurveyAndSites[position]);
        }

        protected override void OnDestroy()
        {
            // These unsubscribes go through the view model, so they must run before ViewModel is
            // set to null below.
            if (this._getClientsMessageToken != null)
                this.CheckoutSurveysViewModel.Messenger.Unsubscribe<GotClientsMessage>(this._getClientsMessageToken);

            if (this._buildNumberVerifiedToken != null)
                this.CheckoutSurveysViewModel.Messenger.Unsubscribe<BuildNumberVerifiedMessage>(_buildNumberVerifiedToken);

            // The progress token was already cleared in OnPause, which runs before OnDestroy.
            this.CheckoutSurveysViewModel.UnsubscribeAllMessages();
            this.ViewModel = null;
            this.ProgressDialogDismiss();
            // Runs a generation-0 collection and then a full one after the view model reference
            // has been dropped.
            GC.Collect(0);
            GC.Collect();

            base.OnDestroy();
        }

        protected override void OnPause()
        {
            // Progress messages are dropped while paused, since the dialog is dismissed and cannot
            // be updated; OnResume subscribes again if the check-out is still running.
            if (this._surveyCheckoutMessageToken != null)
            {
                this.CheckoutSurveysViewModel.Messenger.Unsubscribe<SurveyCheckoutMessage>(
                    this._surveyCheckoutMessageToken);
                this._surveyCheckoutMessageToken = null;
            }

            // Whatever dialog is showing closes on pause; OnResume builds a new bar if the
            // check-out is still running.
            this.ProgressDialogDismiss();
            GC.Collect(0);
            GC.Collect();

            base.OnPause();
        }

        public override void OnBackPressed()
        {
            // Finishes the activity directly, without calling base.OnBackPressed.
            this.Finish();
        }

        public override void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {
            base.OnCreateContextMenu(menu, v, menuInfo);
            var menuInflater = new MenuInflater(this);
            menuInflater.Inflate(Resource.Menu.SelectBuildingsMenu, menu);
            // info.Position is the long-pressed row, used as an index into SurveyAndSites for both
            // the enabled state and the header.
            var info = (AdapterView.AdapterContextMenuInfo)menuInfo;

            // Building selection is enabled only for surveys whose CanPartialCheckOut is true.
            menu.FindItem(Resource.Id.ctxMenuSelectBuildings)
                .SetEnabled(CheckoutSurveysViewModel.SurveyAndSites[info.Position].CanPartialCheckOut);

            // The header reads project code, " - ", then site name, e.g. "P100 - North Depot".
            menu.SetHeaderTitle(
                $"{CheckoutSurveysViewModel.SurveyAndSites[info.Position].ProjectCode} - {CheckoutSurveysViewModel.SurveyAndSites[info.Position].SiteName}");
        }

        public override bool OnContextItemSelected(IMenuItem item)
        {
            var info = (AdapterView.AdapterContextMenuInfo)item.MenuInfo;

            // Same deferral as the options menu: when there are null assets, SelectBuildings runs
            // only after OK, for the same row.
            if (item.ItemId == Resource.Id.ctxMenuSelectBuildings)
            {
                if (!CheckForNullAssets(SelectBuildings, info.Position))
                    SelectBuildings(info.Position);

                return true;
            }

            // Other context items fall through to base handling.
            return base.OnContextItemSelected(item);
        }

        private void ShowProgressDialog()
        {
            // Closes the previous dialog, such as the client-loading spinner, so only one is on
            // screen.
            if (ProgressDialog != null)
                ProgressDialog.Dismiss();

            this.ProgressDialog = new ProgressDialog(this);
            ProgressDialog.SetProgressStyle(ProgressDialogStyle.Horizontal);
            // Not cancelable, so the user cannot close the bar while check-out runs; Max 100 makes
            // the stage values below read as percentages.
            ProgressDialog.SetCancelable(false);
            ProgressDialog.Indeterminate = false;
            ProgressDialog.Max = 100;
            ProgressDialog.Progress = 0;
            ProgressDialog.SetTitle(Resources.GetString(Resource.String.part1_check_out));
            ProgressDialog.SetMessage(this.Resources.GetString(Resource.String.please_wait));
            ProgressDialog.Show();
        }

        /// <summary>
        /// Maps each reported stage to a fixed bar value and message, rising through 0, 20, 21, 28,
        /// 29, 37, 38, 47, 48, 75, 78, 94, 95 and 97 to 100 at Complete. A stage missing from the
        /// switch leaves the bar and message as they are but is still logged. A failed message
        /// closes the bar and shows its Message as a warning. Any exception here is logged and sent
        /// to Crashes rather than leaving the messenger callback.
        /// </summary>
        private void CheckoutProgressUpdate(SurveyCheckoutMessage message)
        {
            try
            {
                if (message.Success)
                {
                    switch (message.Stage)
                    {
                        case CheckoutStage.Stage_0:

                            ProgressDialog.Progress = 0;

                            this.ProgressDialog.SetMessage(
                                Resources.GetString(Resource.String.checkout_marking_surveys));
                            break;
                         case CheckoutStage.Stage_10:

                            ProgressDialog.Progress = 20;

                            this.ProgressDialog.SetMessage(
                                Resources.GetString(Resource.String.checkout_creating_files));
                            break;
                        case CheckoutStage.Stage_11:

                            ProgressDialog.Progress = 21;
                            this.ProgressDialog.SetMessage(
                                Resources.GetString(Resource.String.checkout_making_directory));
                            break;
                        case CheckoutStage.Stage_12:

                            ProgressDialog.Progress = 28;
                            
                            this.ProgressDialog.SetMessage(
                                Resources.GetString(Resource.String.checkout_checking_images));
                            break;
                        case CheckoutStage.Stage_13:

                            ProgressDialog.Progress = 29;

                            this.ProgressDialog.SetMessage(
                                Resources.GetString(Resource.String.checkout_getting_asset_types));
                            break;
                        case CheckoutStage.Stage_14:

                            ProgressDialog.Progress = 37;

                            this.ProgressDialog.SetMessage(
                                Resources.GetString(Resource.String.checkout_downloading_forms));
                            break;
                        case CheckoutStage.Stage_15:

                            ProgressDialog.Progress = 38;

                            this.ProgressDialog.SetMessage(
                                Resources.GetString(Resource.String.checkout_downloading_assessments));
                            break;
                        case CheckoutStage.Stage_20:

                            ProgressDialog.Progress = 47;

                            this.ProgressDialog.SetMessage(
                                Resources.GetString(Resource.String.checkout_downloading_sites));
                            break;
                        case CheckoutStage.Stage_21:

                            ProgressDialog.Progress = 48;
                            this.ProgressDialog.SetMessage(
                                Resources.GetString(Resource.String.checkout_downloading_buildings));
                            break;
                        case CheckoutStage.Stage_25:

                            ProgressDialog.Progress = 75;

                            this.ProgressDialog.SetMessage(
                                Resources.GetString(Resource.String.checkout_finalising_downloads));
                            break;
                        case CheckoutStage.Stage_26:

                            ProgressDialog.Progress = 78;

                            this.ProgressDialog.SetMessage(
                                Resources.GetString(Resource.String.checkout_deleting_files));
                            break;
                        case CheckoutStage.Stage_27:

                            ProgressDialog.Progress = 94;

                            this.ProgressDialog.SetMessage(
                                Resources.GetString(Resource.String.checkout_clearing_caches));
                            break;
                        case CheckoutStage.Stage_28:

                            ProgressDialog.Progress = 95;

                            this.ProgressDialog.SetMessage(
                                Resources.GetString(Resource.String.checkout_rebuilding_files));
                            break;
                        case CheckoutStage.Stage_29:

                            ProgressDialog.Progress = 97;

                            this.ProgressDialog.SetMessage(
                                Resources.GetString(Resource.String.checkout_clearing_uploaded_files));
                            break;
                        case CheckoutStage.Complete:

                            ProgressDialog.Progress = 100;

                            this.ProgressDialog.SetMessage(
                                Resources.GetString(Resource.String.checkout_complete));

                            // On completion, analytics get one entry per selected survey, keyed by
                            // its Id as text with its project code as the value; Id 42 with code
                            // P100 gives "42" mapped to "P100".
                            Dictionary<string, string> p = new Dictionary<string, string>();
                            foreach (var i in CheckoutSurveysViewModel.SurveyAndSites.Where(s => s.Selected))
                            {
                                p.Add(i.Id.ToString(), i.ProjectCode);
                            }
                            Analytics.TrackEvent("Checked Out Surveys", p);
                            break;
                    }

                    Log.Info("DALROREL", $"Checkout phase {message.Stage}");
                }
                else
                {
                    if (ProgressDialog != null)
                        ProgressDialog.Dismiss();

                    new AlertDialog.Builder(this).SetTitle(Resource.String.warning)
                        .SetMessage(message.Message)
                        .SetPositiveButton(Resource.String.ok, delegate { })
                        .Show();
                    Log.Error("DALROREL", message.Message);
                }
            }
            catch (Exception ex)
            {
                Log.Error("DALROREL", ex.Message);
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// This method gets a list of the already existing images for a site
        /// so that we don't redownload them
        /// </summary>
        public void GetExistingImages()
        {
            // Only surveys with Selected set are scanned.
            var surveyDirs =
                CheckoutSurveysViewModel.SurveyAndSites.Where(s => s.Selected).ToList();

            // Get a list of the files already present so we don't have to download them again
            foreach (var surveyDir in surveyDirs)
            {
                // MakeSurveyDirectory returns the survey's directory object; its Path is stored in
                // Folder.
                var dir = Utils.MakeSurveyDirectory(surveyDir.SurveyDirectory);
                // The list is replaced rather than added to, so a repeated check-out attempt
                // records only the files present now.
                surveyDir.FilesAlreadyOnDevice = new List<string>();
                surveyDir.Folder = dir.Path;
                foreach (var file in dir.ListFiles())
                {
                    // Only plain files are recorded, by name without path; subdirectories are
                    // skipped.
                    if (file.IsFile)
                    {
                        surveyDir.FilesAlreadyOnDevice.Add(file.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing when no dialog exists. The reference is kept after dismissal, and an
        /// exception from Dismiss is logged and shown as a long toast instead of propagating.
        /// </summary>
        public void ProgressDialogDismiss()
        {
            if (this.ProgressDialog != null)
            {
                try
                {
                    ProgressDialog.Dismiss();
                }
                catch (Exception x)
                {
                    Log.Error("DALROREL", x.Message);
                    Toast.MakeText(
                        this,
                        "Sorry DALROREL has encountered an error: " + x.Message,
                        ToastLength.Long).Show();
                }
            }
        }
    }
}
