/*
 * Android screen that shows a survey's photos in a grid. From it the user can take new photos,
 * edit a photo's name and description, delete photos, and download photos that are not yet on the
 * device. Taps reach this screen as view model events that are attached in OnResume. Long presses
 * open a context menu, and its position is used as an index into SurveyGalleryViewModel.Documents.
 * A download shows a spinner, subscribes to GotDocumentMessage and calls the view model;
 * OnGotDocument then unsubscribes, writes the bytes under the survey directory and reports the new
 * path. New photos come back from PhotoHandlerActivity through OnActivityResult, are added as
 * documents, and the grid is refreshed.
 */
using System;

using Android.App;
using Android.OS;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.Binding.Droid.Views;

using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;


namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views
{
    /// <summary>
    /// Unlike the other screens, this one declares no ConfigurationChanges, so a rotation recreates
    /// the activity.
    /// </summary>
    [Activity(Label = "Survey Gallery", Theme = "@android:style/Theme.Holo.Light")]
    public class SurveyGalleryView : Cirrious.MvvmCross.Droid.Views.MvxActivity
    {
        public SurveyGalleryViewModel SurveyGalleryViewModel { get; set; }
        private ProgressDialog ProgressDialog { get; set; }

        /// <summary>
        /// Token of the pending GotDocumentMessage subscription. It is released in OnGotDocument,
        /// or in OnDestroy if no answer came.
        /// </summary>
        MvxSubscriptionToken _DocumentToken;

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.SurveyGalleryView);
            Title = Resources.GetString(Resource.String.actionbar_title_surveygallery_view);

            // ViewModel is filled by base.OnCreate, and the event and menu handlers use this
            // property afterwards.
            SurveyGalleryViewModel = (SurveyGalleryViewModel)ViewModel;

            //Context Menu Load
            MvxGridView galleryGrid = FindViewById<MvxGridView>(Resource.Id.photo_grid);

            if (galleryGrid != null)
            {
                // Registering the grid makes a long press on it call OnCreateContextMenu. If the
                // layout has no photo_grid, there is no context menu.
                RegisterForContextMenu(galleryGrid);
            }
        }

        protected override void OnResume()
        {
            // Handlers are attached on every resume. OnPause detaches the click handler, so
            // repeated resumes do not stack it.
            SurveyGalleryViewModel.OnGalleryItemClick += HandleGalleryItemClick;
            SurveyGalleryViewModel.OnGalleryItemDoubleClick += HandleGalleryItemDoubleClick;

            base.OnResume();
        }

        protected override void OnPause()
        {
            SurveyGalleryViewModel.OnGalleryItemClick -= HandleGalleryItemClick;
            base.OnPause();
        }

        protected override void OnDestroy()
        {
            if (_DocumentToken != null)
            {
                SurveyGalleryViewModel.Messenger.Unsubscribe<GotDocumentMessage>(_DocumentToken);
            }

            base.OnDestroy();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater inflater = new MenuInflater(this);
            inflater.Inflate(Resource.Menu.surveygalleryview_actionbar, menu);

            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.surveygalleryview_menu_take_photo)
            {
                TakeGalleryPhoto();

                return true;
            }

            return false;
        }

        private void HandleGalleryItemDoubleClick(object sender, GalleryItemClickEventArgs e)
        {
        }

        private void HandleGalleryItemClick(object sender, GalleryItemClickEventArgs e)
        {
            // Builds an edit dialog filled with the tapped document's current name and
            // description.
            var dialogView = LayoutInflater.Inflate(Resource.Layout.viewphotodialog, null);
            var photoNameTxt = dialogView.FindViewById<EditText>(Resource.Id.photoNameTxt);
            var photoDescriptionTxt = dialogView.FindViewById<EditText>(Resource.Id.photoDescriptionTxt);

            photoNameTxt.Text = e.Document.Name;
            photoDescriptionTxt.Text = e.Document.Description;

            new AlertDialog.Builder(this)
                .SetTitle(Resource.String.surveygalleryview_view_photo_title)
                .SetView(dialogView)
                .SetPositiveButton(Resource.String.surveygalleryview_edit_photo_positive_button,
                    (button, buttonClickEventArgs) =>
                    {
                        // Edits are copied to the document only when the positive button is
                        // pressed. Save stores the document and Refresh reloads the grid; cancel
                        // discards the typed text.
                        e.Document.Name = photoNameTxt.Text;
                        e.Document.Description = photoDescriptionTxt.Text;

                        e.Document.Save();

                        SurveyGalleryViewModel.Refresh();
                    })
                .SetNegativeButton(Resource.String.global_cancel,
                    (button, buttonClickEventArgs) =>
                    {
                    })
                .Show();
        }

        public override void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {
            base.OnCreateContextMenu(menu, v, menuInfo);

            MenuInflater inflater = new MenuInflater(this);
            inflater.Inflate(Resource.Menu.surveygalleryview_contextmenu, menu);

            // create context menu
            AdapterView.AdapterContextMenuInfo info = (AdapterView.AdapterContextMenuInfo)menuInfo;

            // The download entry is shown only for a document with no FilePath. The position from
            // the long press indexes Documents directly.
            menu.FindItem(Resource.Id.surveygalleryview_menu_download).SetVisible(SurveyGalleryViewModel.Documents[info.Position].FilePath == null);
            bool enablePhotoSimulation = false;
            menu.FindItem(Resource.Id.surveygalleryview_create_test_photos).SetVisible(enablePhotoSimulation);

            ////Set the header to document Name and Desc
            menu.SetHeaderTitle(string.Format("{0} - {1}", SurveyGalleryViewModel.Documents[info.Position].Name, SurveyGalleryViewModel.Documents[info.Position].Description));

        }

        public override bool OnContextItemSelected(IMenuItem item)
        {
            // info.Position is the grid position, used as an index into Documents. This relies on
            // the grid showing Documents in the same order.
            AdapterView.AdapterContextMenuInfo info = (AdapterView.AdapterContextMenuInfo)item.MenuInfo;

            switch (item.ItemId)
            {
                case Resource.Id.surveygalleryview_menu_delete:
                    // Deletion goes by the document's Guid, not by position.
                    SurveyGalleryViewModel.DeleteDocument(SurveyGalleryViewModel.Documents[info.Position].Guid);
                    break;
                case Resource.Id.surveygalleryview_menu_download:
                    {
                        ProgressDialog = new ProgressDialog(this);
                        ProgressDialog.SetTitle(Resources.GetString(Resource.String.global_progressdialog_title));
                        ProgressDialog.SetMessage(Resources.GetString(Resource.String.surveyview_savingsurveypleasewait));
                        ProgressDialog.SetCancelable(true);
                        ProgressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                        ProgressDialog.Show();
                    }

                    // The subscription is made before the download call so the answer is not
                    // missed, and it is delivered on the UI thread for the dialogs.
                    _DocumentToken = SurveyGalleryViewModel.Messenger.SubscribeOnMainThread<GotDocumentMessage>(OnGotDocument);
                    // Any photo in the grid is requested through DownloadCoverPhoto, identified by
                    // the selected document's Guid.
                    SurveyGalleryViewModel.DownloadCoverPhoto(SurveyGalleryViewModel.Documents[info.Position].Guid);
                    break;
                case Resource.Id.surveygalleryview_create_test_photos:
                    CreatePhotosForDebugging(20, SurveyGalleryViewModel.Documents[info.Position]);
                    break;
                default:
                    // Items not handled here are passed to the base implementation; the handled
                    // ones return true below.
                    return base.OnContextItemSelected(item);
            }

            return true;
        }

        /// <summary>
        /// Same flow as the cover photo download on the edit screen. On success, the view model is
        /// told only the new path and the Guid.
        /// </summary>
        void OnGotDocument(GotDocumentMessage docMsg)
        {
            SurveyGalleryViewModel.Messenger.Unsubscribe<GotDocumentMessage>(_DocumentToken);

            if (ProgressDialog != null)
            {
                ProgressDialog.Dismiss();
            }

            if (docMsg.Success == true)
            {
                string surveyDir = System.IO.Path.Combine(global::Android.OS.Environment.ExternalStorageDirectory.Path,
                                                 Utils.ApplicationStoragePath,
                                                 SurveyGalleryViewModel.SurveyDirectoryName);

                // Builds external storage, then ApplicationStoragePath, then the survey's
                // directory name, then the document's FileName.
                string destinationFilePath = System.IO.Path.Combine(surveyDir, docMsg.Document.FileName);

                try
                {
                    // Rejects a rooted FileName or one with ".." that would land outside
                    // surveyDir. The IOException is shown by the catch below.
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
                    SurveyGalleryViewModel.UpdateViewModelAfterPhotoDownloaded(destinationFilePath, docMsg.Document.Guid);
                }
                catch (Exception ex)
                {
                    new AlertDialog.Builder(this)
                     .SetTitle("Download Error!")
                     .SetMessage("Unable to create file on device: " + ex.Message)
                     .SetPositiveButton("OK", (sender, e) => { })
                     .Show();
                }
            }
            else
            {
                new AlertDialog.Builder(this)
                .SetTitle("Download Error!")
                .SetMessage(docMsg.Message)
                .SetPositiveButton("OK", (sender, e) => { })
                .Show();
            }

        }

        /// <summary>
        /// Normalizes both paths and adds one trailing separator to the base. For example,
        /// "/s/a/x.jpg" is inside "/s/a" but "/s/ab/x.jpg" is not. The comparison is ordinal.
        /// </summary>
        private static bool IsInsideDirectory(string baseDir, string path)
        {
            string fullBase = System.IO.Path.GetFullPath(baseDir).TrimEnd(System.IO.Path.DirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
            string fullPath = System.IO.Path.GetFullPath(path);
            return fullPath.StartsWith(fullBase, StringComparison.Ordinal);
        }

        /// <summary>
        /// Copies the document's local file photocount times under new names and adds each copy as
        /// a document. Nothing is copied when doc.FilePath does not exist, but Refresh still runs.
        /// </summary>
        private void CreatePhotosForDebugging(int photocount, Document doc)
        {
            string newDocFilePath;
            string newDocFileName;
            string fileFormat;

            string surveyDir = System.IO.Path.Combine(global::Android.OS.Environment.ExternalStorageDirectory.Path,
                                                         Utils.ApplicationStoragePath,
                                                         SurveyGalleryViewModel.SurveyDirectoryName);
            if (System.IO.File.Exists(doc.FilePath))
            {
                // Rename File
                fileFormat = doc.FileName;
                // Inserts "-{0}" before the last dot, so "photo.jpg" becomes "photo-{0}.jpg" and
                // copy 3 is named "photo-3.jpg". A FileName with no dot makes LastIndexOf return
                // -1, and Insert then throws.
                fileFormat = fileFormat.Insert(fileFormat.LastIndexOf('.'), "-{0}");

                int success = 0;

                for (int i = 1; i <= photocount; i++)
                {
                    //Generate a new filename
                    newDocFileName = System.String.Format(fileFormat, i);
                    newDocFilePath = System.IO.Path.Combine(surveyDir, newDocFileName);

                    // Copy the file
                    if (!System.IO.File.Exists(newDocFilePath))
                    {
                        // Names that already exist are skipped, so success counts only new copies.
                        // Copy i is named "<Name> rev<i>", for example "Door rev3".
                        System.IO.File.Copy(doc.FilePath, newDocFilePath);
                        SurveyGalleryViewModel.AddDocument(newDocFilePath, doc.Description, string.Format("{0} rev{1}", doc.Name, i));
                        success++;
                    }
                }

                Toast.MakeText(this, string.Format("{0} photos created", success), ToastLength.Short).Show();
            }

            SurveyGalleryViewModel.Refresh();

        }

        /// <summary>
        /// Started with request code 1. PhotoName is taken from the view model, and no Description
        /// extra is passed.
        /// </summary>
        private void TakeGalleryPhoto()
        {

            Intent getFileIntent = new Intent(this, typeof(PhotoHandlerActivity));
            getFileIntent.PutExtra("SubFolder", SurveyGalleryViewModel.SurveyDirectoryName);
            getFileIntent.PutExtra("Title", Resources.GetString(Resource.String.photohandler_view_title));
            getFileIntent.PutExtra("PhotoName", SurveyGalleryViewModel.PhotoName);
            StartActivityForResult(getFileIntent, 1);

        }

        /// <summary>
        /// requestCode is not checked. On Ok the photo is added with empty strings for missing
        /// extras, a toast confirms it, and the grid is refreshed. base.OnActivityResult runs for
        /// every result.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Android.App.Result resultCode, Intent data)
        {
            if (resultCode == Result.Ok)
            {
                var newFilePath = data.GetStringExtra("FilePath") ?? string.Empty;
                var newDescription = data.GetStringExtra("Description") ?? string.Empty;
                var newPhotoName = data.GetStringExtra("PhotoName") ?? string.Empty;

                SurveyGalleryViewModel.AddDocument(newFilePath, newDescription, newPhotoName);

                Toast.MakeText(this, Resource.String.surveygalleryview_photoadded, ToastLength.Long).Show();

                SurveyGalleryViewModel.Refresh();
            }

            base.OnActivityResult(requestCode, resultCode, data);
        }
    }
}
