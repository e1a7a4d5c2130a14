/*
 * Lets the user name and describe a photo, pick an existing image through the system content
 * chooser, and copy a resized version into the survey subfolder on external storage. OnCreate
 * reads the caller's extras and shows a dialog that cannot be cancelled. Its OK button stores the
 * cleaned name and the description in fields, then starts the picker. OnActivityResult passes the
 * returned Uri to FileChosen, which resolves it to a file, resizes and saves it, and returns
 * FilePath, Description and PhotoName to the caller. The name, folder and description survive
 * activity recreation through the saved instance state.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid
{
    [Activity(Label = "Get File Handler")]
    public class GetFileHandlerActivity : Activity
    {
        /// <summary>
        /// The chosen source image; it is null until FileChosen resolves the picker's Uri, or until
        /// OnRestoreInstanceState rebuilds it, and LogStatus reports on it.
        /// </summary>
        Java.IO.File _file;
        string _subFolder;
        /// <summary>
        /// Request code that OnActivityResult matches to route the picker's result to FileChosen.
        /// </summary>
        const int GET_FILE = 2;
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

            // The inflated view holds the name and description boxes and becomes the dialog body
            // below.
            View content = LayoutInflater.Inflate(Resource.Layout.photo_name, null);
            EditText photoNameTxt = content.FindViewById<EditText>(Resource.Id.photo_name_txt);
            EditText photoDescriptionTxt = content.FindViewById<EditText>(Resource.Id.photo_description_txt);

            // set the default photo name 
            if (string.IsNullOrEmpty(photoName))
                photoNameTxt.Text = DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");
            else
                photoNameTxt.Text = photoName;
                
            photoDescriptionTxt.Text = description;

            Utils.MakeSurveyDirectory(_subFolder);

            var pictureDirectory = Android.OS.Environment.GetExternalStoragePublicDirectory(
                Android.OS.Environment.DirectoryPictures);

            // With SetCancelable(false), touching outside or pressing back does not dismiss the
            // dialog, so it closes only through OK or Cancel.
            new AlertDialog.Builder(this)
               .SetTitle(title)
               .SetView(content)
               .SetCancelable(false)
               .SetPositiveButton(Resource.String.ok_button, (sender, e) =>
               {
                   // Check for invalid characters and replace with nothing.
                   string newFileName = Regex.Replace(photoNameTxt.Text, "[^A-Za-z0-9_\\- ]+", "");
                   // The regex keeps only letters, digits, underscore, hyphen and space, so "Site
                   // #3/North" becomes "Site 3North". If every character is stripped, as with
                   // "!!!", a yyyy-MM-dd-HH-mm-ss timestamp is used instead.
                   if (newFileName.Length == 0)
                       newFileName = DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");

                   // The source is unknown until the picker returns, so the LogStatus call below
                   // logs a null file.
                   _file = null;
                   _galleryPhotoDesc = photoDescriptionTxt.Text;
                   // The name and description are kept in fields because FileChosen runs later in
                   // another callback and cannot reach the dialog's text boxes.
                   _fileName = newFileName;

                   Intent intent = new Intent(Intent.ActionGetContent);
                   intent.SetType("image/*");

                   LogStatus("Starting Get File Activity", false);
                   
                   StartActivityForResult(intent, GET_FILE);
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
            // The cancel check comes before the request-code check, so any cancelled child result
            // ends this activity with Canceled.
            if (resultCode == Result.Canceled)
            {
                SetResult(Result.Canceled);
                Finish();
                return;
            }

            // Only GET_FILE results are processed, and a different request code leaves the
            // activity open.
            if (requestCode == GET_FILE)
            {
                FileChosen(data);
            }
        }

        /// <summary>
        /// Create the file and then resize. I could not get it to copy to the right folder while keeping the requirement for 
        /// 800x600 size.  Basically it was too hard.
        /// </summary>
        /// <param name="data"></param>
        void FileChosen(Intent data)
        {
            // The output name always ends in .jpg, whatever the picked image's format.
            string photoFilename = $"{_fileName}.jpg";

            try
            {
                LogStatus("Get ContentUri", true);
                // A failure here is only logged, so _file keeps its earlier value: null from the
                // OK handler, or the path rebuilt on restore.
                var path = Utils.GetRealPathFromURI(this, data.Data);
                _file = new Java.IO.File(path);
            }
            catch (Exception amsg)
            {
                Android.Util.Log.Error("DALROREL", "Error making available in gallery: " + amsg.Message);
            }

            try
            {
                // Both sides start at 800 and are passed by ref, so SetPhotoTo800x600Or600x800 may
                // change them before they become the target size below.
                int longSide = 800;
                int shortSide = 800;
                LogStatus("Resize and copy", true);
                Utils.SetPhotoTo800x600Or600x800(_file, ref longSide, ref shortSide);

                string pathForPhoto = Path.Combine(Android.OS.Environment.ExternalStorageDirectory.Path,
                    Utils.ApplicationStoragePath, _subFolder, photoFilename);

                // On a name clash, the loop tries numbered prefixes: if "Site.jpg" exists, it
                // tries "1_Site.jpg", then "2_Site.jpg", and so on up to "99_Site.jpg". If all of
                // them exist, the 99_ path is the one used.
                if (System.IO.File.Exists(pathForPhoto))
                    for (int i = 1; i < 100; i++)
                    {
                        pathForPhoto = Path.Combine(Android.OS.Environment.ExternalStorageDirectory.Path,
                            Utils.ApplicationStoragePath, _subFolder, $"{i}_{photoFilename}");
                        if (!System.IO.File.Exists(pathForPhoto))
                            break;
                    }

                Utils.ResizeRotateCompressAndSave(pathForPhoto, _file, longSide, shortSide, this);

                // FilePath is the full destination, including any number prefix, while PhotoName
                // is the unprefixed photoFilename.
                Intent intent = new Intent();
                intent.PutExtra("FilePath", pathForPhoto);
                intent.PutExtra("Description", _galleryPhotoDesc);
                intent.PutExtra("PhotoName", photoFilename);
                SetResult(Result.Ok, intent);
            }
            catch (Exception e)
            {
                // Any failure in resizing or saving reports Canceled and shows the exception
                // message, and Finish still runs below.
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

        /// <summary>
        /// The result is set to Canceled before finishing, so the caller gets a definite result.
        /// </summary>
        public override void OnBackPressed()
        {
            SetResult(Result.Canceled);
            Finish();
            base.OnBackPressed();
        }

        /// <summary>
        /// Only the three string fields are saved, and _file is rebuilt from the name on restore.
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

                // The rebuilt file points at <Pictures>/<name>.jpg in the public Pictures
                // directory, not at the path resolved from the picker.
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
        /// otherwise at Info. The last line logs the path, folder and description together.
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
