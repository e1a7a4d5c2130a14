/*
 * Static Android helpers used by the app's screens: the external storage folder, password key
 * derivation, edit-text error styling, list-select dialogs on buttons, image decoding, resizing
 * and rotation, and media path lookup. The database helpers share one rule: the live SQLite file
 * sits at files/DALRORELWaterMobile.sql under the app's private data folder, while backups,
 * imports and log dumps go through ApplicationStoragePath on external storage. Backup, share,
 * import and log copy catch exceptions and report them in a toast instead of throwing.
 */
using Android.App;
using Android.Content;
using Android.Database;
using Android.Graphics;
using Android.Provider;
using Android.Widget;
using Cirrious.CrossCore;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories;
using System;
using System.IO;
using System.Security.Cryptography;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid
{
    public static class Utils
    {
        public static string ApplicationStoragePath
        {
            get
            {
                // Recomputed on every read. The result is external storage plus Application/, then
                // the app name with its dots removed, ending in a slash; for an app name a.b.c the
                // path ends in Application/abc/.
                var externalAppDataDir = System.IO.Path.Combine(
#pragma warning disable 0612
                    Android.OS.Environment.ExternalStorageDirectory.Path,
#pragma warning restore 0612
                    "Application/" + App.AppName.Replace(".", string.Empty) + "/");
                return externalAppDataDir;
            }
        }

        public static byte[] EncryptUsersPasswordForUser(string password, Guid rowguid)
        {
            // PBKDF2 through Rfc2898DeriveBytes, with the row guid's 16 bytes as salt and the
            // library's default iteration count. The same password and guid always give the same
            // 16-byte result.
            var derive = new Rfc2898DeriveBytes(password, rowguid.ToByteArray());
            return derive.GetBytes(16);
        }

        /// <summary>
        /// Marks an edit text as invalid with the dark red background and dim red text.
        /// SetEditTextToNormal undoes this with the platform edit box background and dark grey
        /// text.
        /// </summary>
        public static void SetEditTextToError(EditText edittext)
        {
            edittext.SetBackgroundResource(Resource.Drawable.edittext_holo_dark_red);
            edittext.SetTextColor(edittext.Context.Resources.GetColor(Resource.Color.dim_red));
        }

        public static void SetEditTextToNormal(EditText edittext)
        {
            edittext.SetBackgroundResource(Android.Resource.Drawable.EditboxBackground);
            edittext.SetTextColor(edittext.Context.Resources.GetColor(Resource.Color.dark_grey));
        }

        /// <summary>
        /// Picks the BitmapFactory sample size from bounds already decoded into options. If either
        /// side exceeds the request, the ratio uses the shorter image side: 4000x3000 against
        /// 800x600 gives 3000/600 = 5, and 3000x4000 against 600x800 also gives 5. Integer division
        /// rounds down, so 900x500 against 800x600 gives 500/600 = 0, which BitmapFactory treats
        /// like 1. An image within both limits keeps 1. A zero request on the side used throws.
        /// </summary>
        public static int CalculateInSampleSize(BitmapFactory.Options options, int reqWidth, int reqHeight)
        {
            int height = options.OutHeight;
            int width = options.OutWidth;
            int inSampleSize = 1;
            if (height > reqHeight || width > reqWidth)
            {
                if (width > height)
                {
                    inSampleSize = height / reqHeight;
                }
                else
                {
                    inSampleSize = width / reqWidth;
                }
            }
            return inSampleSize;
        }

        public static EventHandler SetUpButtonListSelect(Activity activity, Button button, string dialogTitle, string[] names, EventHandler<DialogClickEventArgs> handler)
        {
            return SetUpButtonListSelect(activity, button, dialogTitle, names, handler, null);
        }

        public static EventHandler SetUpButtonListSelect(Activity activity, Button button, string dialogTitle, string[] names, EventHandler<DialogClickEventArgs> handler, EventHandler oldClickHandler)
        {
            // The adapter is built once from names, so the dialog shows the list as it was when
            // the button was set up.
            var adapter = new ArrayAdapter(activity, Android.Resource.Layout.SimpleSpinnerDropDownItem, names);
            EventHandler clickHandler = delegate
            {
                new AlertDialog.Builder(activity)
                    .SetTitle(dialogTitle)
                    .SetAdapter(adapter, handler)
                    .SetCancelable(true)
                    .Show();
            };
            // Removing the previous handler before adding the new one stops a repeated setup from
            // opening two dialogs per click. The returned handler is the one to pass back as
            // oldClickHandler next time.
            if (oldClickHandler != null)
                button.Click -= oldClickHandler;
            button.Click += clickHandler;
            return clickHandler;
        }

        public static void BackupDatabase(Context context)
        {
            Android.Util.Log.Info("DALROREL", string.Format("Attempting to backup database {0}", DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss")));
            try
            {
                var pathToDatabase = System.IO.Path.Combine(
#pragma warning disable 0612
                    Android.OS.Environment.DataDirectory.Path,
#pragma warning restore 0612
                    string.Format("data/{0}/files/{1}", context.PackageName, "DALRORELWaterMobile.sql"));

                // Only do the copy if the source exists
                if (File.Exists(pathToDatabase))
                {
                    var exportDir = new Java.IO.File(Utils.ApplicationStoragePath);
                    // Each backup is named with a timestamp down to the second. File.Copy does not
                    // overwrite, so a second backup within the same second throws and ends in the
                    // error toast.
                    var exportFile = System.IO.Path.Combine(exportDir.Path, DateTime.Now.ToString("yyyyMMddHHmmss") + ".sqlite");
                    exportDir.Mkdirs();

                    File.Copy(pathToDatabase, exportFile);

                    Android.Widget.Toast.MakeText(context, context.GetString(Resource.String.BackupCompleteSucessfully) + exportFile, Android.Widget.ToastLength.Long).Show();
                    Android.Util.Log.Info("DALROREL", string.Format("Backed up database {0}", DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss")));
                }
                else
                {
                    Android.Widget.Toast.MakeText(context, pathToDatabase + context.GetString(Resource.String.FileNotFound), Android.Widget.ToastLength.Long).Show();
                }
            }
            catch (Exception copyError)
            {
                // Failures are shown as the exception message and not rethrown, so the caller
                // cannot tell success from failure.
                Android.Widget.Toast.MakeText(context, copyError.Message, Android.Widget.ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Makes the same timestamped copy as BackupDatabase, then offers it through a send chooser
        /// with the subject and recipient list from resources. Unlike BackupDatabase, it shows no
        /// success toast and writes no log entry.
        /// </summary>
        public static void BackupAndShareDatabase(Context context)
        {
            try
            {
                var pathToDatabase = System.IO.Path.Combine(
#pragma warning disable 0612
                    Android.OS.Environment.DataDirectory.Path,
#pragma warning restore 0612
                    string.Format("data/{0}/files/{1}", context.PackageName, "DALRORELWaterMobile.sql"));

                // Only do the copy if the source exists
                if (File.Exists(pathToDatabase))
                {
                    var exportDir = new Java.IO.File(Utils.ApplicationStoragePath);
                    var exportFile = System.IO.Path.Combine(exportDir.Path, DateTime.Now.ToString("yyyyMMddHHmmss") + ".sqlite");
                    exportDir.Mkdirs();

                    File.Copy(pathToDatabase, exportFile);

                    //Send the File by email
                    var uri = Android.Support.V4.Content.FileProvider.GetUriForFile(context, Core.App.AppName + ".provider", new Java.IO.File(exportFile));
                    var emailIntent = new Intent(Intent.ActionSend);
                    emailIntent.SetType("text/html");
                    emailIntent.PutExtra(Intent.ExtraSubject, context.GetString(Resource.String.DbBackupSubject));


                    // Set the Email Addresses
                    emailIntent.PutExtra(Intent.ExtraEmail, context.Resources.GetStringArray(Resource.Array.DBBackupEmail));

                    // Set the URI
                    emailIntent.PutExtra(Intent.ExtraStream, uri);
                    context.StartActivity(Intent.CreateChooser(emailIntent, context.GetString(Resource.String.EmailChooser)));
                }
                else
                {
                    Android.Widget.Toast.MakeText(context, pathToDatabase + context.GetString(Resource.String.FileNotFound), Android.Widget.ToastLength.Long).Show();
                }
            }
            catch (Exception copyError)
            {
                Android.Widget.Toast.MakeText(context, copyError.Message, Android.Widget.ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Replaces the live database with importfile/import.sqlite under ApplicationStoragePath.
        /// Returns true only when the copied file is found in place and the repository connection
        /// has been reset; every other path returns false.
        /// </summary>
        public static bool ImportDatabase(Context context)
        {
            var success = false;
            try
            {
                var exportDir = new Java.IO.File(Utils.ApplicationStoragePath);
                var exportFile = System.IO.Path.Combine(exportDir.Path, "importfile");
                // Mkdirs creates the storage folder but not the importfile subfolder, so the
                // import file has to be placed there beforehand.
                exportDir.Mkdirs();
                exportFile += "/import.sqlite";

                Android.Util.Log.Info("DALROREL", string.Format("Attempting to restore database {0}", DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss")));
                if (File.Exists(exportFile))
                {
                    var temp = new Java.IO.File(exportFile);
                    temp.SetWritable(true);
                    temp.SetReadable(true);
                    var pathToDatabase = System.IO.Path.Combine(
#pragma warning disable 0612
                        Android.OS.Environment.DataDirectory.Path,
#pragma warning restore 0612
                        string.Format("data/{0}/files/{1}", context.PackageName, "DALRORELWaterMobile.sql"));
                    // The old database is deleted first because File.Copy will not overwrite an
                    // existing file.
                    File.Delete(pathToDatabase);
                    File.Copy(exportFile, pathToDatabase);
                    if (File.Exists(pathToDatabase))
                    {
                        // The registered survey repository resets its connection only after the
                        // new file is confirmed in place.
                        Mvx.Resolve<ISurveyRepository>().ResetConnection();
                        success = true;
                        Android.Util.Log.Info("DALROREL", string.Format("Restored database {0}", DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss")));
                    }
                    else
                    {
                        Android.Widget.Toast.MakeText(context, "DB File Not Where it is supposed to be", Android.Widget.ToastLength.Long).Show();
                    }
                }
                else
                {
                    Android.Widget.Toast.MakeText(context, exportFile + context.GetString(Resource.String.FileNotFound), Android.Widget.ToastLength.Long).Show();
                }
            }
            catch (Exception restoreError)
            {
                Android.Widget.Toast.MakeText(context, restoreError.Message, Android.Widget.ToastLength.Long).Show();
            }
            return success;
        }
        /// <summary>
        /// Returns a bitmap of the whole source rotated by degree, with filtering. For 90 or 270
        /// the sides swap, so an 800x600 input gives 600x800.
        /// </summary>
        public static Bitmap RotateImage(Bitmap bitmap, int degree)
        {
            int w = bitmap.Width;
            int h = bitmap.Height;

            Matrix mtx = new Matrix();

            mtx.PostRotate(degree);

            return Bitmap.CreateBitmap(bitmap, 0, 0, w, h, mtx, true);
        }

        /// <summary>
        /// Resolves a content URI to a file path in two steps. It first asks the URI's provider for
        /// the media data column. If that is null, it reads column 0 of the URI's own row as a
        /// document id, keeps the text after its last colon, and looks that value up as _id among
        /// external images. The context must be an Activity for the second step, and the result can
        /// still be null.
        /// </summary>
        public static string GetRealPathFromURI(Context context, Android.Net.Uri contentUri)
        {
            string path;
            string[] proj = { MediaStore.Images.Media.InterfaceConsts.Data };

            // Just give it the content URI. The media provider should automatically return the file URI.

            using (ICursor cursor = (ICursor)new CursorLoader(context, contentUri, proj, null, null, null).LoadInBackground())
            {
                int column_index = cursor.GetColumnIndexOrThrow(MediaStore.Images.Media.InterfaceConsts.Data);
                cursor.MoveToFirst();
                path = cursor.GetString(column_index);
                cursor.Close();
            }

            if (path == null)
            {
                // This uses the Native version if it cannot get it using the method above.
                string data = "";
                using (var cursor = context.ContentResolver.Query(contentUri, null, null, null, null))
                {
                    cursor.MoveToFirst();
                    var documentId = cursor.GetString(0); //IDs example: primary:Music/artist/album/song.mp3 or 4418-1638:myFolder/myFile.jpg
                    // For an id of image:57 this keeps 57, the value matched against _id below.
                    documentId = documentId.Substring(documentId.LastIndexOf(":") + 1);
                    data = documentId;
                }
                var activity = (Activity)context;
#pragma warning disable 0618
                // ManagedQuery leaves this cursor for the activity to manage, so it is not
                // disposed here.
                var cursortwo = activity.ManagedQuery(Android.Provider.MediaStore.Images.Media.ExternalContentUri, null, "_id =? ", new string[] { data }, null);
#pragma warning restore 0618
                {
                    if (cursortwo == null)
                        return path;
                    int column_indextwo = cursortwo.GetColumnIndexOrThrow(MediaStore.Images.Media.InterfaceConsts.Data);
                    cursortwo.MoveToFirst();
                    path = cursortwo.GetString(column_indextwo);
                }
            }

            return path;
        }

        /// <summary>
        /// Sets width and height to 800x600 for landscape images and 600x800 for portrait ones,
        /// reading only the bounds. A square image, or one whose bounds cannot be read, leaves both
        /// values as passed in; exceptions are only logged.
        /// </summary>
        public static void SetPhotoTo800x600Or600x800(Java.IO.File file, ref int width, ref int height)
        {
            try
            {
                BitmapFactory.Options op = new BitmapFactory.Options();
                op.InJustDecodeBounds = true;
                BitmapFactory.DecodeFile(file.Path, op);

                // Width is bigger than height
                if (op.OutWidth > op.OutHeight)
                {
                    width = 800;
                    height = 600;
                }
                else if (op.OutHeight > op.OutWidth)
                {
                    width = 600;
                    height = 800;
                }
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error("DALROREL", "Error working out width and height: " + ex.Message);
            }
        }

        /// <summary>
        /// Dumps the current logcat buffer to a timestamped .log file in ApplicationStoragePath,
        /// then offers it for sending to the backup recipient list. Any failure becomes a toast.
        /// </summary>
        public static void CopyLogFile(Context context)
        {
            try
            {
                Java.IO.File dir = new Java.IO.File(Utils.ApplicationStoragePath);
                dir.Mkdirs();
                var exportFile = System.IO.Path.Combine(dir.Path, DateTime.Now.ToString("yyyyMMddHHmmss") + ".log");

                // logcat -d prints the buffered log and exits, so the read loop ends when its
                // output does.
                var streamReader = new System.IO.StreamReader(Java.Lang.Runtime.GetRuntime().Exec("logcat -d").InputStream);
                var sb = new System.Text.StringBuilder();
                string currentLine;
                while ((currentLine = streamReader.ReadLine()) != null)
                {
                    sb.AppendLine(currentLine);
                }
                // Written as ASCII, so characters outside that range become question marks.
                File.WriteAllText(exportFile, sb.ToString(), System.Text.Encoding.ASCII);
                Android.Widget.Toast.MakeText(context, string.Format("Log File copied to {0}", exportFile), Android.Widget.ToastLength.Long).Show();

                var uriTwo = Android.Support.V4.Content.FileProvider.GetUriForFile(context, Core.App.AppName + ".provider", new Java.IO.File(exportFile));
                var emailIntent = new Intent(Intent.ActionSend);
                emailIntent.SetType("text/html");
                emailIntent.PutExtra(Intent.ExtraSubject, "Log Files");

                // Set the Email Addresses
                emailIntent.PutExtra(Intent.ExtraEmail, context.Resources.GetStringArray(Resource.Array.DBBackupEmail));

                // Set the URI
                emailIntent.PutExtra(Intent.ExtraStream, uriTwo);
                context.StartActivity(Intent.CreateChooser(emailIntent, context.GetString(Resource.String.EmailChooser)));
            }
            catch (Exception exception)
            {
                Android.Widget.Toast.MakeText(context, exception.Message, Android.Widget.ToastLength.Long).Show();
            }

        }
        /// <summary>
        /// Writes a JPEG to finalPath at exactly width by height before rotation. It decodes the
        /// bounds first and uses CalculateInSampleSize to decode a smaller bitmap. It then scales
        /// that bitmap to the exact size regardless of aspect ratio, rotates it by the original
        /// file's EXIF orientation, and compresses it at quality 70. A compression failure is
        /// logged and toasted, but decode failures are not caught here.
        /// </summary>
        public static void ResizeRotateCompressAndSave(string finalPath, Java.IO.File file, int width, int height, Context context)
        {
            BitmapFactory.Options options = new BitmapFactory.Options();
            options.InJustDecodeBounds = true;
            BitmapFactory.DecodeFile(file.Path, options);
            // Calculate InSampleSize
            options.InSampleSize = CalculateInSampleSize(options, width, height);
            // The bounds-only flag must be cleared before the real decode, or DecodeFile returns
            // no bitmap.
            options.InJustDecodeBounds = false;
            using (var bitmap = BitmapFactory.DecodeFile(file.ToURI().Path, options))
            {
                Android.Util.Log.Info("DALROREL", "Image Decoded");
                using (var resizedBitmap = Bitmap.CreateScaledBitmap(bitmap, width, height, true))
                {
                    using (FileStream stream = File.Create(finalPath))
                    {
                        string orientString = new Android.Media.ExifInterface(file.Path).GetAttribute(Android.Media.ExifInterface.TagOrientation);
                        Android.Util.Log.Info("DALROREL", "Image Orientation: " + orientString);
                        Bitmap rotatedBitmap = null;
                        // EXIF orientation 6 needs a 90 degree turn, 8 needs 270 and 3 needs 180;
                        // any other value or a missing tag keeps the resized bitmap. Rotation
                        // comes after scaling, so with 800x600 passed in, a tag of 6 saves a
                        // 600x800 image.
                        switch (orientString)
                        {
                            case "6":
                                rotatedBitmap = RotateImage(resizedBitmap, 90);
                                break;
                            case "8":
                                rotatedBitmap = RotateImage(resizedBitmap, 270);
                                break;
                            case "3":
                                rotatedBitmap = RotateImage(resizedBitmap, 180);
                                break;
                            default:
                                break;
                        }
                        try
                        {
                            if (rotatedBitmap == null)
                                resizedBitmap.Compress(Bitmap.CompressFormat.Jpeg, 70, stream);
                            else
                            {
                                rotatedBitmap.Compress(Bitmap.CompressFormat.Jpeg, 70, stream);
                                rotatedBitmap.Dispose();
                            }
                        }
                        catch (Exception exception)
                        {
                            Android.Util.Log.Error("DALROREL", "Did not save picture" + exception.Message);
                            Android.Widget.Toast.MakeText(context, "Picture did not save correctly, please try again or contact DALROREL Support", Android.Widget.ToastLength.Long).Show();
                        }
                    }
                }
            }

        }
        /// <summary>
        /// Creates any missing folders in the path built from external storage,
        /// Helpers.Helper.ApplicationStoragePath and subFolder, and returns that folder as a Java
        /// file.
        /// </summary>
        public static Java.IO.File MakeSurveyDirectory(string subFolder)
        {
            var surveyDir = System.IO.Path.Combine(Helpers.Helper.ApplicationStoragePath, subFolder);

            var surveyPicture = System.IO.Path.Combine(
#pragma warning disable 0612
                Android.OS.Environment.ExternalStorageDirectory.Path,
#pragma warning restore 0612
                surveyDir);

            Java.IO.File file = new Java.IO.File(surveyPicture);
            file.Mkdirs();
            return file;
        }

        /// <summary>
        /// Removes files under Helpers.Helper.ApplicationStoragePath last written more than 90 days
        /// ago, along with emptied subfolders. The count toast is shown even after an error, and
        /// then counts only the files deleted before it.
        /// </summary>
        public static void DeleteOldFiles(Context context)
        {
            int count = 0;
            try
            {
                DeleteFiles(new Java.IO.File(Helpers.Helper.ApplicationStoragePath), DateTime.Now.AddDays(-90), true, ref count);
            }
            catch (Exception exception)
            {
                Android.Widget.Toast.MakeText(context, exception.Message, Android.Widget.ToastLength.Long).Show();
            }
            Android.Widget.Toast.MakeText(context, string.Format("{0} files were deleted.", count), Android.Widget.ToastLength.Short).Show();
        }

        /// <summary>
        /// Walks dir depth first, deleting and counting each file older than deleteBefore and
        /// recursing into subfolders. The count is carried by ref and also returned.
        /// </summary>
        private static int DeleteFiles(Java.IO.File dir, DateTime deleteBefore, bool root, ref int deletedCount)
        {
            // ListFiles returns null for a folder that does not exist, which makes this loop
            // throw. DeleteOldFiles catches that and shows it as a toast.
            foreach (Java.IO.File child in dir.ListFiles())
            {

                if (child.IsDirectory)
                {
                    DeleteFiles(child, deleteBefore, false, ref deletedCount);
                }
                else if (System.IO.File.GetLastWriteTime(child.Path) < deleteBefore)
                {
                    child.Delete();
                    deletedCount++;
                }
            }

            // The emptiness check runs after the children are processed, so a folder whose old
            // files were all just deleted goes in the same pass. The root is never removed.
            if (!root && dir.IsDirectory && dir.ListFiles().Length == 0)
            {
                dir.Delete();
            }
            return deletedCount;
        }
    }
}
