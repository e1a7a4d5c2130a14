// Stand-in for Android.Provider: Settings.Secure (a stable ANDROID_ID kept under the device root) and MediaStore constants (Mono.Android is not on this machine).
using System;
using System.IO;
using System.Security.Cryptography;
using Android.Content;

namespace Android.Provider
{
    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";

            /// <summary>
            /// The device's settings. AndroidId is a 16-hex-digit id made once per device root and
            /// kept in &lt;device root&gt;/android_id; other names have no value.
            /// </summary>
            public static string GetString(ContentResolver resolver, string name)
            {
                // Names other than android_id give null here, and the resolver is ignored; Android
                // returns the value of any secure setting.
                if (name != AndroidId) return null;
                var path = Path.Combine(Android.OS.Environment.DeviceRoot, "android_id");
                lock (typeof(Secure))
                {
                    if (File.Exists(path))
                    {
                        var stored = File.ReadAllText(path).Trim();
                        if (stored.Length > 0) return stored;
                    }
                    var bytes = RandomNumberGenerator.GetBytes(8);
                    var id = Convert.ToHexString(bytes).ToLowerInvariant();
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    File.WriteAllText(path, id);
                    return id;
                }
            }
        }

        public static class System
        {
            /// <summary>
            /// Every name gives null in this stub, unlike Android, which returns the stored system
            /// setting.
            /// </summary>
            public static string GetString(ContentResolver resolver, string name) => null;
        }

        public const string ActionSettings = "android.settings.SETTINGS";
        public const string ActionApplicationDetailsSettings = "android.settings.APPLICATION_DETAILS_SETTINGS";
    }

    public static class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ActionVideoCapture = "android.media.action.VIDEO_CAPTURE";
        public const string ExtraOutput = "output";

        public static class Images
        {
            public static class Media
            {
                public static Android.Net.Uri ExternalContentUri => Android.Net.Uri.Parse("content://media/external/images/media");
                public static Android.Net.Uri InternalContentUri => Android.Net.Uri.Parse("content://media/internal/images/media");

                public static class InterfaceConsts
                {
                    public const string Data = "_data";
                    public const string DisplayName = "_display_name";
                    public const string Id = "_id";
                    public const string MimeType = "mime_type";
                    public const string Size = "_size";
                    public const string Title = "title";
                    public const string DateAdded = "date_added";
                    public const string DateTaken = "datetaken";
                    public const string Description = "description";
                    public const string BucketDisplayName = "bucket_display_name";
                }
            }
        }

        public static class MediaColumns
        {
            public const string Data = "_data";
            public const string DisplayName = "_display_name";
            public const string Size = "_size";
            public const string MimeType = "mime_type";
        }
    }

    public static class DocumentsContract
    {
        /// <summary>
        /// Only the scheme and first path segment are checked; Android also requires the authority
        /// to be a documents provider.
        /// </summary>
        public static bool IsDocumentUri(Context context, Android.Net.Uri uri) => uri?.Scheme == "content" && uri.PathSegments.Count > 1 && uri.PathSegments[0] == "document";
        /// <summary>
        /// Too few segments give null here, where Android throws IllegalArgumentException.
        /// </summary>
        public static string GetDocumentId(Android.Net.Uri documentUri) => documentUri.PathSegments.Count > 1 ? documentUri.PathSegments[1] : null;
    }
}
