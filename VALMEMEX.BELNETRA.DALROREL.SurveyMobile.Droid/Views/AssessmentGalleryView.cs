/*
 * Shows an assessment's photos and documents in a grid, adds new ones through the camera or a file
 * picker, and deletes or downloads existing ones from a long-press context menu. A download shows
 * a spinner and subscribes on the main thread to GotDocumentMessage before asking the view model
 * for the photo. OnGotDocument then ends that subscription and writes the returned bytes into the
 * survey's folder on external storage. Photos taken or picked come back through OnActivityResult,
 * which hands the file path, description and name to the view model to store.
 */
using System;
using System.IO;
using System.Text;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Provider;
using Android.Views;

using Android.Widget;
using Cirrious.MvvmCross.Droid.Views;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;
using Android.Media;
using Android.Graphics;
using Cirrious.MvvmCross.Plugins.Messenger;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core;
using Cirrious.MvvmCross.Binding.Droid.Views;
using Microsoft.AppCenter.Crashes;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views
{
    [Activity(Label = "Photos", Theme="@android:style/Theme.Holo.Light")]
    public class AssessmentGalleryView : MvxActivity
    {
        /// <summary>
        /// Held between OnContextItemSelected and OnGotDocument, so the handler can end the
        /// subscription it was called through.
        /// </summary>
        MvxSubscriptionToken _DocumentToken;
        public AssessmentGalleryViewModel AssessmentGalleryViewModel { get; set; }
        private ProgressDialog ProgressDialog { get; set; }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.AssessmentGalleryView);

            //set the view model...
            AssessmentGalleryViewModel = (AssessmentGalleryViewModel)this.ViewModel;
            Title = AssessmentGalleryViewModel.Title;

            //register for context...
            MvxGridView photoGallery = FindViewById<MvxGridView>(Resource.Id.photo_gallery);
            if (photoGallery != null)
            {
                RegisterForContextMenu(photoGallery);
            }

            Button cameraButton = FindViewById<Button>(Resource.Id.gallery_cameraButton);
            cameraButton.Click += (sender, e) => { TakeGalleryPhoto(); };

            Button selectButton = FindViewById<Button>(Resource.Id.gallery_selectButton);
            selectButton.Click += (sender, e) => { SelectGalleryPhoto(); };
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
            
            base.OnDestroy();
        }

        public override void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {
            base.OnCreateContextMenu(menu, v, menuInfo);

            // get context menu info
            var info = (AdapterView.AdapterContextMenuInfo)menuInfo;
            // The adapter info's Position is used as an index into Documents, so the grid must
            // list items in the same order as that collection.
            MenuInflater inflater = new MenuInflater(this);
            inflater.Inflate(Resource.Menu.gallerymenu, menu);

            //if the photo already exists, disable the download option...
            menu.FindItem(Resource.Id.action_download).SetVisible(AssessmentGalleryViewModel.Documents[info.Position].FilePath == null);
            menu.FindItem(Resource.Id.action_sync).SetVisible(false); //not for this page, just assessments
            // The header joins the item's name and description with " - ", for example "Kitchen -
            // North wall".
            menu.SetHeaderTitle(string.Format("{0} - {1}", AssessmentGalleryViewModel.Documents[info.Position].Name, AssessmentGalleryViewModel.Documents[info.Position].Description));
        }

        public override bool OnContextItemSelected(IMenuItem item)
        {
            var info = (AdapterView.AdapterContextMenuInfo)item.MenuInfo;

            switch (item.ItemId)
            {
                case Resource.Id.action_delete:
                    // Items are identified to the view model by Guid, not by grid position.
                    AssessmentGalleryViewModel.DeleteDocument(AssessmentGalleryViewModel.Documents[info.Position].Guid);
                    return true;
                case Resource.Id.action_download:
                    ProgressDialog = new ProgressDialog(this);
                    ProgressDialog.SetTitle(this.Resources.GetString(Resource.String.download));
                    ProgressDialog.SetMessage(this.Resources.GetString(Resource.String.retrieving_data));
                    // The dialog can be cancelled, but the subscription stays open; OnGotDocument
                    // still runs when the result arrives and dismisses it again.
                    ProgressDialog.SetCancelable(true);
                    ProgressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                    ProgressDialog.Show();
                    // The subscription is made before DownloadPhoto is called so that a reply
                    // published straight away is not missed.
                    _DocumentToken = AssessmentGalleryViewModel.Messenger.SubscribeOnMainThread<GotDocumentMessage>(OnGotDocument);
                    AssessmentGalleryViewModel.DownloadPhoto(AssessmentGalleryViewModel.Documents[info.Position].Guid);
                    return true;
            }

            return base.OnContextItemSelected(item);

        }

        private void OnGotDocument(GotDocumentMessage docMsg)
        {
            // Unsubscribing first means each download request is handled once.
            AssessmentGalleryViewModel.Messenger.Unsubscribe<GotDocumentMessage>(_DocumentToken);
            if (ProgressDialog != null)
            {
                ProgressDialog.Dismiss();
            }

            if (docMsg.Success)
            {
                // Files go under external storage, then the application storage path, then the
                // survey folder; the photo activities get the same survey folder as their
                // SubFolder.
                var dir = System.IO.Path.Combine(Android.OS.Environment.ExternalStorageDirectory.Path, Utils.ApplicationStoragePath, AssessmentGalleryViewModel.SurveyDirectoryName);
                var localFile = System.IO.Path.Combine(dir, docMsg.Document.FileName);

                try
                {
                    //the file must be written inside the survey directory...
                    var fullDir = System.IO.Path.GetFullPath(dir).TrimEnd(System.IO.Path.DirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
                    if (!System.IO.Path.GetFullPath(localFile).StartsWith(fullDir, StringComparison.Ordinal))
                    {
                        // The exception goes to the catch below, so a rejected name shows as a
                        // download error and nothing is written.
                        throw new System.IO.IOException(string.Format("Invalid file name: {0}", docMsg.Document.FileName));
                    }

                    //create the directory if it doesn't exist...
                    if (!System.IO.Directory.Exists(dir))
                    {
                        System.IO.Directory.CreateDirectory(dir);
                    }

                    //delete the file if it already exists...
                    if (System.IO.File.Exists(localFile))
                    {
                        // Removing an existing copy first lets the download replace it.
                        System.IO.File.Delete(localFile);
                    }

                    //write the server file to the local directory...
                    if (docMsg.Document.DocumentData != null)
                    {
                        System.IO.File.WriteAllBytes(localFile, docMsg.Document.DocumentData);
                    }

                    // The local path and Guid let the view model match the downloaded file to its
                    // grid entry.
                    AssessmentGalleryViewModel.UpdateViewModelAfterPhotoDownloaded(localFile, docMsg.Document.Guid);
                }
                catch (Exception ex)
                {
                    // Any failure while creating the folder or writing the file ends here, and its
                    // message is shown to the user.
                    Android.App.AlertDialog.Builder alert = new AlertDialog.Builder(this);
                    alert.SetTitle("Download Error!");
                    alert.SetMessage(string.Format("Unable to create file on device: {0}", ex.Message));
                    alert.SetPositiveButton("OK", (s, e) => { });
                    alert.Show();
                }
            }
            else
            {
                Android.App.AlertDialog.Builder alert = new AlertDialog.Builder(this);
                alert.SetTitle("Download Error!");
                // When the download itself failed, the message from the view model is shown as it
                // is.
                alert.SetMessage(docMsg.Message);
                alert.SetPositiveButton("OK", (s, e) => { });
                alert.Show();
            }
        }

        private void TakeGalleryPhoto()
        {
            Intent intent = new Intent(this, typeof(PhotoHandlerActivity));
            intent.PutExtra("SubFolder", AssessmentGalleryViewModel.SurveyDirectoryName);
            intent.PutExtra("Title", this.Resources.GetString(Resource.String.document_photo));
            intent.PutExtra("PhotoName", AssessmentGalleryViewModel.PhotoName);
            // Request code 1 marks the camera. OnActivityResult does not check the code, so camera
            // and picker results are handled the same way.
            StartActivityForResult(intent, 1);
        } 

        private void SelectGalleryPhoto()
        {
            Intent intent = new Intent(this, typeof(GetFileHandlerActivity));
            intent.PutExtra("SubFolder", AssessmentGalleryViewModel.SurveyDirectoryName);
            intent.PutExtra("Title", this.Resources.GetString(Resource.String.select_file));
            intent.PutExtra("PhotoName", AssessmentGalleryViewModel.PhotoName);
            // Request code 2 marks the file picker.
            StartActivityForResult(intent, 2);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Only a successful result adds a document; a cancelled camera or picker changes
            // nothing.
            if (resultCode == Result.Ok)
            {
                //the file is named according to the questionId & guid 
                //when the viewmodel is reloaded the description (a guid) will identify the file...

                string filePath = data.GetStringExtra("FilePath") ?? string.Empty;
                // A missing extra becomes an empty string rather than null before it reaches
                // AddDocument.
                string description = data.GetStringExtra("Description") ?? string.Empty;
                string photoName = data.GetStringExtra("PhotoName") ?? string.Empty;

                //db update
                AssessmentGalleryViewModel.AddDocument(filePath, description, photoName);

                //UI refresh
                Toast.MakeText(this, Resource.String.photo_saved, ToastLength.Long).Show();
            }

            base.OnActivityResult(requestCode, resultCode, data);
        }
    }
}
