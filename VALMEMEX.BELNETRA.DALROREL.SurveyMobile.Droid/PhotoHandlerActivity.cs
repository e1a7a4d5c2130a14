/*
 * Captures a new photo with the device camera, then saves a resized copy into the survey subfolder
 * on external storage. OnCreate shows a dialog for the photo's name and description. Its OK button
 * creates the target file in the public Pictures directory and passes that file to the camera as
 * the output location before starting capture. OnActivityResult calls PhotoTaken, which asks the
 * media scanner to index the photo, resizes and saves it, and returns FilePath, Description and
 * PhotoName. The name, folder and description are saved with the instance state, so the same
 * target file can be rebuilt if the activity is recreated while the camera is open.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Provider;
using Android.Support.V4.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid
{
    [Activity(Label = "Photo Handler")]
    public class PhotoHandlerActivity : Activity
    {
        /// <summary>
        /// The file the camera writes to. The OK handler and OnRestoreInstanceState build it the
        /// same way, as &lt;Pictures&gt;/&lt;name&gt;.jpg.
        /// </summary>
        Java.IO.File _file;
        string _subFolder;
        /// <summary>
        /// Request code that OnActivityResult matches to route the camera's result to PhotoTaken.
        /// </summary>
        const int TAKE_PHOTO = 1;
        string _galleryPhotoDesc;
        string _fileName;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Missing extras fall back to empty strings, so later string handling never meets
            // null.
            _subFolder = Intent.GetStringExtra("SubFolder") ?? string.Empty;
            var title = Intent.GetStringExtra("Title") ?? string.Empty;
            var description = Intent.GetStringExtra("Description") ?? string.Empty;
            var photoName = Intent.GetStringExtra("PhotoName") ?? string.Empty;
            _galleryPhotoDesc = string.Empty;

            Title = title;

            View content = LayoutInflater.Inflate(Resource.Layout.photo_name, null);
            EditText photoNameTxt = content.FindViewById<EditText>(Resource.Id.photo_name_txt);
            EditText photoDescriptionTxt = content.FindViewById<EditText>(Resource.Id.photo_description_txt);
            photoDescriptionTxt.Text = description;

            Utils.MakeSurveyDirectory(_subFolder);

            var pictureDirectory = Android.OS.Environment.GetExternalStoragePublicDirectory(
                Android.OS.Environment.DirectoryPictures);

            // The name box starts with the PhotoName extra, which may be empty; an empty name
            // becomes a timestamp when OK is pressed.
            photoNameTxt.Text = photoName;

            // With SetCancelable(false), the dialog closes only through OK or Cancel.
            new AlertDialog.Builder(this)
               .SetTitle(title)
               .SetView(content)
               .SetCancelable(false)
               .SetPositiveButton(Resource.String.ok_button, (sender, e) =>
               {
                   // Check for invalid characters and replace with nothing.
                   string newFileName = Regex.Replace(photoNameTxt.Text, "[^A-Za-z0-9_\\- ]+", "");
                   // The regex keeps only letters, digits, underscore, hyphen and space, so "Site
                   // #3/North" becomes "Site 3North". If nothing is left, a yyyy-MM-dd-HH-mm-ss
                   // timestamp is used instead.
                   if (newFileName.Length == 0)
                       newFileName = DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");

                   // For the cleaned name "Site 3North", this gives "Site 3North.jpg" in the
                   // public Pictures directory.
                   _file = new Java.IO.File(pictureDirectory, string.Format($"{newFileName}.jpg"));
                   _galleryPhotoDesc = photoDescriptionTxt.Text;
                   _fileName = newFileName;

                   Intent intent = new Intent("android.media.action.IMAGE_CAPTURE");
                   if ((int)Android.OS.Build.VERSION.SdkInt < 24)  // Before Nougat
                   {
                       intent.PutExtra(MediaStore.ExtraOutput, Android.Net.Uri.FromFile(_file));
                   }
                   else  //  Nougat and above
                   {
                       //use Android.Support.V4.Content.FileProvider
                       Android.Net.Uri u = FileProvider.GetUriForFile(this, App.AppName + ".provider", _file);
                       // The FileProvider content Uri uses the authority App.AppName +
                       // ".provider", and the flag grants read access on that Uri to the receiving
                       // camera app.
                       intent.PutExtra(MediaStore.ExtraOutput, u);
                       intent.AddFlags(ActivityFlags.GrantReadUriPermission);
                   }

                   LogStatus("Starting Photo Activity", false);
                   StartActivityForResult(intent, TAKE_PHOTO);
               })
               .SetNegativeButton(Resource.String.cancel_button, (sender, e) =>
               {
                   SetResult(Result.Canceled);
                   Finish();
               })
               .Show();
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // The cancel check comes first, so backing out of the camera ends this activity with
            // Canceled.
            if (resultCode == Result.Canceled)
            {
                SetResult(Result.Canceled);
                Finish();
                return;
            }

            if (requestCode == TAKE_PHOTO)
            {
                PhotoTaken(data);
            }
        }

        void PhotoTaken(Intent data)
        {
            try
            {
                // The scan broadcast registers the new photo with the media store so it appears in
                // the gallery. A failure is only logged, and resizing still goes ahead.
                Intent mediaScanIntent = new Intent(Intent.ActionMediaScannerScanFile);
                LogStatus("Get ContentUri", true);
                Android.Net.Uri contentUri = Android.Net.Uri.FromFile(_file);
                mediaScanIntent.SetData(contentUri);
                SendBroadcast(mediaScanIntent);
            }
            catch (Exception amsg)
            {
                Log.Error("DALROREL", "Error making available in gallery: " + amsg.Message);
            }

            try
            {
                // Both sides start at 800 and are passed by ref, so SetPhotoTo800x600Or600x800 may
                // change them before they become the target size.
                int longSide = 800;
                int shortSide = 800;
                LogStatus("Resize and copy", true);
                Utils.SetPhotoTo800x600Or600x800(_file, ref longSide, ref shortSide);

                // The destination reuses the camera file's name. On a clash, "1_", "2_", and so on
                // up to "99_" are tried in turn, and the 99_ path is used if every candidate
                // exists.
                string pathForPhoto = Path.Combine(Android.OS.Environment.ExternalStorageDirectory.Path,
                    Utils.ApplicationStoragePath, _subFolder, _file.Name);

                if (System.IO.File.Exists(pathForPhoto))
                    for (int i = 1; i < 100; i++)
                    {
                        pathForPhoto = Path.Combine(Android.OS.Environment.ExternalStorageDirectory.Path,
                            Utils.ApplicationStoragePath, _subFolder, $"{i}_{_file.Name}"); 
                        if (!System.IO.File.Exists(pathForPhoto))
                            break;
                    }

                Utils.ResizeRotateCompressAndSave(pathForPhoto, _file, longSide, shortSide, this);

                Intent intent = new Intent();
                intent.PutExtra("FilePath", pathForPhoto);
                intent.PutExtra("Description", _galleryPhotoDesc);
                // PhotoName is the unprefixed file name, even when FilePath carries a number
                // prefix.
                intent.PutExtra("PhotoName", _file.Name);
                SetResult(Result.Ok, intent);
            }
            catch(Exception e)
            {
                // Any failure in resizing or saving reports Canceled and shows the exception
                // message before Finish runs.
                SetResult(Result.Canceled);
                new AlertDialog.Builder(this)
                   .SetTitle(Resource.String.photo_error)
                   .SetMessage(e.Message)
                   .SetPositiveButton(Resource.String.ok_button, (sender, ex) =>
                   {

                   })
                   .Show();
            }
            GC.Collect();

            Finish();
        }

        public override void OnBackPressed()
        {
            // The result is set to Canceled before finishing, so the caller gets a definite
            // result.
            SetResult(Result.Canceled);
            Finish();
            base.OnBackPressed();
        }

        /// <summary>
        /// Saving _fileName is what lets OnRestoreInstanceState rebuild the camera's target path.
        /// </summary>
        protected override void OnSaveInstanceState(Bundle outState)
        {
            // Save the values you need from your textview into "outState"-object
            LogStatus("Saving Instance", false);
            outState.PutString("photo_name", _fileName);
            outState.PutString("photo_folder", _subFolder);
            outState.PutString("photo_desc", _galleryPhotoDesc);
            base.OnSaveInstanceState(outState);
        }

        protected override void OnRestoreInstanceState(Bundle savedInstanceState)
        {
            // Restore your saved values into your textview again        
            if (savedInstanceState != null)
            {
                _fileName = savedInstanceState.GetString("photo_name");
                _subFolder = savedInstanceState.GetString("photo_folder");
                _galleryPhotoDesc = savedInstanceState.GetString("photo_desc");

                // When no name was saved, because OK was never pressed, _file stays unset.
                if (_fileName != null)
                {
                    var pictureDirectory = Android.OS.Environment.GetExternalStoragePublicDirectory(
                        Android.OS.Environment.DirectoryPictures);
                    _file = new Java.IO.File(pictureDirectory, $"{_fileName}.jpg");
                }
                LogStatus("Restored Instance", false);
            }
            base.OnRestoreInstanceState(savedInstanceState);
        }

        /// <summary>
        /// Logs the step's start time and then the state of _file. A null file is always logged as
        /// an error. A file missing on disk is logged at Error level when errorIfNotExists is true,
        /// otherwise at Info.
        /// </summary>
        void LogStatus(string stepName, bool errorIfNotExists)
        {
            Log.Info("DALROREL", $"Photo Handler Step '{stepName}' started at {DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss")}");
            string path;
            if (_file == null)
            {
                Log.Error("DALROREL", $"{stepName}: File is null");
                path = "file does not exist!";
            }
            else
            {
                path = _file.AbsolutePath;
                if (!_file.Exists())
                {
                    if (errorIfNotExists)
                        Log.Error("DALROREL", $"{stepName}: File {path} does not exist!");
                    else
                        Log.Info("DALROREL", $"{stepName}: File {path} does not exist!");
                }

            }
            Log.Info("DALROREL", $"{stepName}: << File: {path} Folder: {_subFolder}  Desc:{_galleryPhotoDesc} >>");
        }
    }
}
