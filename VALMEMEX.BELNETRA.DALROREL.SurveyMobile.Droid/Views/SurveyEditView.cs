/*
 * Android screen for editing one survey. It places one fragment per survey prompt into a single
 * container, manages the cover photo, and asks before the back button drops unsaved edits. A cover
 * photo comes from a camera or gallery activity started for a result and is handed to the view
 * model in OnActivityResult, or it is downloaded. For a download, DownloadCoverPhoto shows a
 * spinner and subscribes to GotDocumentMessage; OnGotDocument then unsubscribes, writes the bytes
 * under the survey directory and updates the view model. SetCoverPhotoAvailableLabel brings the
 * download button and label back in line after each of these changes.
 */
using System;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Content;
using Android.Views;
using Android.Widget;

using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.Droid.Views;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;

using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views.Fragments;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core;


namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views
{

    /// <summary>
    /// Orientation and ScreenSize changes are declared as handled, so a rotation does not recreate
    /// the activity. OnCreate therefore does not run again, and the fragments and any pending
    /// subscription token are kept.
    /// </summary>
    [Activity(Label = "Edit Survey", Theme = "@android:style/Theme.Holo.Light",
        ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class SurveyEditView : Cirrious.MvvmCross.Droid.Views.MvxActivity
    {
        private IMenuItem _downLoadMenuItem;
        /// <summary>
        /// Token of the pending GotDocumentMessage subscription. It is set in DownloadCoverPhoto
        /// and released in OnGotDocument, or in OnDestroy if no message ever arrived.
        /// </summary>
        MvxSubscriptionToken _DocumentToken;
        /// <summary>
        /// Spinner for a pending download. Each download creates a new dialog here, and
        /// OnGotDocument dismisses it.
        /// </summary>
        private ProgressDialog ProgressDialog { get; set; }

        /// <summary>
        /// The cast happens on every access and is only valid once base.OnCreate has set ViewModel.
        /// </summary>
        protected SurveyEditViewModel SurveyEditViewModel { get { return (SurveyEditViewModel)ViewModel; } }

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.SurveyEditView);
            Title = Resources.GetString(Resource.String.actionbar_title_surveyview);

            // These three calls and BuildFragments all look up views in the inflated layout, so
            // they must follow SetContentView. FindViewById returns null before the layout is set.
            SetupTakeCoverPhotoButton();
            SetupSelectCoverPhotoButton();
            SetCoverPhotoAvailableLabel();
            
            BuildFragments();

        }

        private void SetupSelectCoverPhotoButton()
        {
            Button takePhotoBtn = FindViewById<Button>(Resource.Id.selectCoverPhotoBtn);
            takePhotoBtn.Click += SelectCoverPhotoClick;
        }

        /// <summary>
        /// Same confirm-then-act flow as TakeCoverPhotoClick, but it ends in SelectGalleryPhoto.
        /// Choosing no closes the dialog and changes nothing.
        /// </summary>
        private void SelectCoverPhotoClick(object sender, System.EventArgs e)
        {
            //If the CoverPhoto is not empty, Offer the option to overwrite
            if (SurveyEditViewModel.CoverPhotoGuid != Guid.Empty)
            {

                new AlertDialog.Builder(this)
                .SetTitle(Resource.String.alert_overwrite_title)
                .SetMessage(Resource.String.alert_overwritecover_message)
                .SetPositiveButton(Resource.String.yes,
                    (b, c) =>
                    {
                        SelectGalleryPhoto();
                    })
                .SetNegativeButton(Resource.String.no,
                    (l, p) =>
                    {
                    })
                .Show();
            }
            else
            {
                SelectGalleryPhoto();
            }
        }

        private void SetupTakeCoverPhotoButton()
        {
            Button takePhotoBtn = FindViewById<Button>(Resource.Id.takeCoverPhotoBtn);
            takePhotoBtn.Click += TakeCoverPhotoClick;
        }

        /// <summary>
        /// Same flow as SelectCoverPhotoClick, but it starts the camera activity instead of the
        /// gallery picker.
        /// </summary>
        private void TakeCoverPhotoClick(object sender, System.EventArgs e)
        {
            //If the CoverPhoto is not empty, Offer the option to overwrite
            if (SurveyEditViewModel.CoverPhotoGuid != Guid.Empty)
            {

                new AlertDialog.Builder(this)
                .SetTitle(Resource.String.alert_overwrite_title)
                .SetMessage(Resource.String.alert_overwritecover_message)
                .SetPositiveButton(Resource.String.yes,
                    (b, c) =>
                    {
                        TakeCoverPhoto();
                    })
                .SetNegativeButton(Resource.String.no,
                    (l, p) =>
                    {
                    })
                .Show();
            }
            else
            {
                TakeCoverPhoto();
            }

        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater inflater = new MenuInflater(this);
            inflater.Inflate(Resource.Menu.surveyview_actionbar, menu);

            return true;
        }

        /// <summary>
        /// Every call recomputes the state from CoverPhotoAvailableForDownload, so it can safely
        /// run after any change. False hides the download button and blanks the label; true shows
        /// the button and the cover photo text.
        /// </summary>
        private void SetCoverPhotoAvailableLabel()
        {
            TextView coverPhotoLabel = FindViewById<TextView>(Resource.Id.coverPhotoAvailableForDownloadLabel);

            Button downloadBtn = FindViewById<Button>(Resource.Id.downloadCoverPhotoBtn);

            if (!SurveyEditViewModel.CoverPhotoAvailableForDownload)
            {
                downloadBtn.Visibility = ViewStates.Gone;
                coverPhotoLabel.SetText(string.Empty, TextView.BufferType.Normal);
            }
            else
            {
                downloadBtn.Visibility = ViewStates.Visible;
                // This runs again after every result and download, so the handler is detached
                // first to keep a single Click handler on the button.
                downloadBtn.Click -= DownloadCoverPhotoButtonClick;
                downloadBtn.Click += DownloadCoverPhotoButtonClick;

                coverPhotoLabel.SetText(Resource.String.coverphotoavailable);
            }

            //Update the menu item if it has been created
            if (_downLoadMenuItem != null)
            {
                _downLoadMenuItem.SetVisible(SurveyEditViewModel.CoverPhotoAvailableForDownload);
            }
        }

        private void DownloadCoverPhotoButtonClick(object sender, System.EventArgs e)
        {
            DownloadCoverPhoto();
        }

        /// <summary>
        /// The dialog is cancelable, so the user can close it early. Closing it only hides the
        /// spinner: the subscription stays until a GotDocumentMessage arrives or the activity is
        /// destroyed.
        /// </summary>
        private void DownloadCoverPhoto()
        {
            ProgressDialog = new ProgressDialog(this);
            ProgressDialog.SetTitle(Resources.GetString(Resource.String.global_progressdialog_title));
            ProgressDialog.SetMessage(Resources.GetString(Resource.String.surveyview_savingsurveypleasewait));
            ProgressDialog.SetCancelable(true);
            ProgressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
            ProgressDialog.Show();

            // The subscription is made before the download call so that a message published during
            // that call is not missed. SubscribeOnMainThread delivers the message on the UI
            // thread, which OnGotDocument needs because it touches dialogs and views.
            _DocumentToken = SurveyEditViewModel.Messenger.SubscribeOnMainThread<GotDocumentMessage>(OnGotDocument);
            SurveyEditViewModel.DownloadCoverPhoto();

        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Of the items in surveyview_actionbar, only the save item triggers an action here.
            if (item.ItemId == Resource.Id.surveyview_menu_save)
            {
                SurveyEditViewModel.SaveSurvey();
            }
            return true;
        }

        /// <summary>
        /// Started with request code 1. The photo name is the project followed by "_C", so project
        /// "P12" gives "P12_C".
        /// </summary>
        private void TakeCoverPhoto()
        {

            Intent getFileIntent = new Intent(this, typeof(PhotoHandlerActivity));
            getFileIntent.PutExtra("SubFolder", SurveyEditViewModel.SurveyDirectoryName);
            getFileIntent.PutExtra("Title", Resources.GetString(Resource.String.photohandler_view_title));
            getFileIntent.PutExtra("Description", Resources.GetString(Resource.String.surveyview_coverphoto));
            getFileIntent.PutExtra("PhotoName", SurveyEditViewModel.Project + "_C");
            StartActivityForResult(getFileIntent, 1);

        }

        /// <summary>
        /// Started with request code 2 and the same SubFolder and PhotoName extras as the camera
        /// path, but without a Description extra.
        /// </summary>
        private void SelectGalleryPhoto()
        {

            Intent selectFileIntent = new Intent(this, typeof(GetFileHandlerActivity));
            selectFileIntent.PutExtra("SubFolder", SurveyEditViewModel.SurveyDirectoryName);
            selectFileIntent.PutExtra("Title", Resources.GetString(Resource.String.selectphotohandler_view_title));
            selectFileIntent.PutExtra("PhotoName", SurveyEditViewModel.Project + "_C");
            StartActivityForResult(selectFileIntent, 2);

        }

        /// <summary>
        /// requestCode is not checked, so camera (1) and gallery (2) results follow the same path.
        /// Missing extras become empty strings instead of null. Any result other than Ok, such as a
        /// cancel, leaves the cover photo and label as they were.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Android.App.Result resultCode, Intent data)
        {
            if (resultCode == Result.Ok)
            {
                var newFilePath = data.GetStringExtra("FilePath") ?? string.Empty;
                var newDescription = data.GetStringExtra("Description") ?? string.Empty;
                var newPhotoName = data.GetStringExtra("PhotoName") ?? string.Empty;

                SurveyEditViewModel.NewPhoto(newFilePath, newDescription, newPhotoName);
                SetCoverPhotoAvailableLabel();

            }
        }

        /// <summary>
        /// Drops a subscription that is still open because a download never answered, so the
        /// messenger no longer delivers to this activity.
        /// </summary>
        protected override void OnDestroy()
        {
            if (_DocumentToken != null)
            {
                SurveyEditViewModel.Messenger.Unsubscribe<GotDocumentMessage>(_DocumentToken);
            }

            base.OnDestroy();
        }

        //===================================
        // handle back button
        // ask user if they want to leave without saving
        //===================================
        public override void OnBackPressed()
        {
            // Unsaved changes can sit on the survey itself or on any prompt view model in
            // SurveyData. Either one triggers the confirmation dialog.
            bool childViewHasUnsavedData = false;
            childViewHasUnsavedData = SurveyEditViewModel.SurveyData.Any(x => x.Modified == true);

            if (SurveyEditViewModel.Modified || childViewHasUnsavedData)
            {
                new AlertDialog.Builder(this)
                .SetTitle(Resource.String.global_unsaveddata)
                .SetMessage(Resource.String.surveyview_fieldschangedbackdialog_message)
                .SetPositiveButton(Resource.String.yes,
                    (sender, e) =>
                    {
                        // Finish closes this screen and base.OnBackPressed then runs the normal
                        // back handling. Choosing no keeps the screen open with its edits.
                        Finish();
                        base.OnBackPressed();
                    })
                .SetNegativeButton(Resource.String.no,
                    (sender, e) =>
                    {
                    })
                .Show();
            }
            else
            {
                Finish();
                base.OnBackPressed();
            }
        }

        /// <summary>
        /// The handler unsubscribes first, so later GotDocumentMessages are not handled by this
        /// subscription. It then hides the spinner and branches on Success.
        /// </summary>
        void OnGotDocument(GotDocumentMessage docMsg)
        {
           SurveyEditViewModel.Messenger.Unsubscribe<GotDocumentMessage>(_DocumentToken);

            if (ProgressDialog != null)
            {
                ProgressDialog.Dismiss();
            }

            if (docMsg.Success == true)
            {
                // The target path is external storage, then ApplicationStoragePath, then the
                // survey's directory name, then the document's FileName.
                string surveyDir = System.IO.Path.Combine(global::Android.OS.Environment.ExternalStorageDirectory.Path, Utils.ApplicationStoragePath, SurveyEditViewModel.SurveyDirectoryName);
                string destinationFilePath = System.IO.Path.Combine(surveyDir, docMsg.Document.FileName);

                try
                {
                    // Path.Combine returns FileName alone when it is a rooted path, and ".."
                    // segments can climb out of surveyDir. This check rejects both before any file
                    // is touched, and the thrown IOException ends up in the catch below as an
                    // alert.
                    if (!IsInsideDirectory(surveyDir, destinationFilePath))
                    {
                        throw new System.IO.IOException("Invalid file name: " + docMsg.Document.FileName);
                    }

                    if (!System.IO.Directory.Exists(surveyDir))
                    {
                        System.IO.Directory.CreateDirectory(surveyDir);
                    }

                    //Delete the local file if it already exists
                    if (System.IO.File.Exists(destinationFilePath))
                    {
                        System.IO.File.Delete(destinationFilePath);
                    }

                    //Write the photo file to the local directory
                    if (docMsg.Document.DocumentData != null)
                    {
                        System.IO.File.WriteAllBytes(destinationFilePath, docMsg.Document.DocumentData);
                    }

                    //Update the view model
                    SurveyEditViewModel.UpdateViewModelAfterPhotoDownloaded(destinationFilePath,
                                                                            docMsg.Document.Description,
                                                                            docMsg.Document.Name,
                                                                            docMsg.Document.Guid);
                }
                catch (Exception ex)
                {
                    // Covers the rejected name and any I/O failure. The label is still refreshed
                    // below in both cases.
                    new AlertDialog.Builder(this)
                     .SetTitle("Download Error!")
                     .SetMessage("Unable to create file on device: " + ex.Message)
                     .SetPositiveButton("OK", (sender, e) => { })
                     .Show();
                }

                // Runs after success or a caught error, so the button and label match the view
                // model either way.
                SetCoverPhotoAvailableLabel();
            }
            else
            {
                // On failure, the message carried by GotDocumentMessage is shown as it is, and no
                // file or view model change happens.
                new AlertDialog.Builder(this)
                .SetTitle("Download Error!")
                .SetMessage(docMsg.Message)
                .SetPositiveButton("OK", (sender, e) => { })
                .Show();
            }
        }

        /// <summary>
        /// Both paths are normalized and the base gets exactly one trailing separator, so a sibling
        /// with a longer name does not match. For example, base "/s/a" becomes "/s/a/":
        /// "/s/a/x.jpg" passes, "/s/ab/x.jpg" fails, and "/s/a/../b.jpg" resolves to "/s/b.jpg" and
        /// fails. The comparison is ordinal, so case counts.
        /// </summary>
        private static bool IsInsideDirectory(string baseDir, string path)
        {
            string fullBase = System.IO.Path.GetFullPath(baseDir).TrimEnd(System.IO.Path.DirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
            string fullPath = System.IO.Path.GetFullPath(path);
            return fullPath.StartsWith(fullBase, StringComparison.Ordinal);
        }

        //===================================
        // build out the dynamic survey system
        //===================================
        private void BuildFragments()
        {
            // Every prompt fragment goes into one transaction that is committed once at the end.
            // The fragments appear in the container in the same order as SurveyData.
            FragmentTransaction fragTransaction = FragmentManager.BeginTransaction();


            foreach (SurveyDataBaseViewModel surveyprompt in SurveyEditViewModel.SurveyData)
            {
                switch (surveyprompt.PromptType)
                {
                    case SurveyDataPromptType.TextBox:
                        // Each case casts the prompt to the view model type that matches its
                        // PromptType. A prompt whose type and class do not agree throws
                        // InvalidCastException here.
                        SurveyDataTextBoxFragment fragtextbox = new SurveyDataTextBoxFragment((SurveyDataTextBoxViewModel)surveyprompt);
                        // The tag is the same for every fragment of one type, so it identifies a
                        // kind of prompt, not a single fragment.
                        fragTransaction.Add(Resource.Id.surveyEditListLayout, fragtextbox, "textBoxView");
                        break;

                    case SurveyDataPromptType.TextArea:
                        SurveyDataTextAreaFragment fragTxtArea = new SurveyDataTextAreaFragment((SurveyDataTextAreaViewModel)surveyprompt);
                        fragTransaction.Add(Resource.Id.surveyEditListLayout, fragTxtArea, "textAreaView");
                        break;

                    case SurveyDataPromptType.YesNo:
                        SurveyDataYesNoFragment fragYesNo = new SurveyDataYesNoFragment((SurveyDataYesNoViewModel)surveyprompt);
                        fragTransaction.Add(Resource.Id.surveyEditListLayout, fragYesNo, "yesNoView");
                        break;

                    case SurveyDataPromptType.Subheading:
                        SurveyDataSubHeadingFragment fragSubHeading = new SurveyDataSubHeadingFragment((SurveyDataSubHeadingViewModel)surveyprompt);
                        fragTransaction.Add(Resource.Id.surveyEditListLayout, fragSubHeading, "subHeadingView");
                        break;

                    case SurveyDataPromptType.DropDown:
                        SurveyDataDropDownFragment fragDropDown = new SurveyDataDropDownFragment((SurveyDataDropDownViewModel)surveyprompt);
                        fragTransaction.Add(Resource.Id.surveyEditListLayout, fragDropDown, "dropdownView");
                        break;

                    case SurveyDataPromptType.DatePicker:
                        SurveyDataDatePickerFragment fragDatePicker = new SurveyDataDatePickerFragment((SurveyDataDatePickerViewModel)surveyprompt);
                        fragTransaction.Add(Resource.Id.surveyEditListLayout, fragDatePicker, "datepickerView");
                        break;


                    default:
                        // Any PromptType not listed above must come from a
                        // SurveyDataUnknownViewModel, or this cast throws.
                        SurveyDataUnknownFragment fragUnknown = new SurveyDataUnknownFragment((SurveyDataUnknownViewModel)surveyprompt);
                        fragTransaction.Add(Resource.Id.surveyEditListLayout, fragUnknown, "unknownView");
                        break;

                }
            }

            fragTransaction.Commit();
        }
    }


}
