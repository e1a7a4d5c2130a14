// Stand-in for Android.Media: ExifInterface (EXIF tags read with SixLabors.ImageSharp) and MediaScannerConnection (Mono.Android is not on this machine).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Android.Content;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Metadata.Profiles.Exif;

namespace Android.Media
{
    /// <summary>Reads (and writes) the EXIF tags of a JPEG file.</summary>
    public class ExifInterface : Java.Lang.Object
    {
        public const string TagOrientation = "Orientation";
        public const string TagDatetime = "DateTime";
        public const string TagDatetimeOriginal = "DateTimeOriginal";
        public const string TagMake = "Make";
        public const string TagModel = "Model";
        public const string TagImageWidth = "ImageWidth";
        public const string TagImageLength = "ImageLength";
        public const string TagFlash = "Flash";
        public const string TagGpsLatitude = "GPSLatitude";
        public const string TagGpsLongitude = "GPSLongitude";
        public const string TagGpsLatitudeRef = "GPSLatitudeRef";
        public const string TagGpsLongitudeRef = "GPSLongitudeRef";
        public const string TagImageDescription = "ImageDescription";
        public const string TagSoftware = "Software";
        public const string TagUserComment = "UserComment";

        public const int OrientationUndefined = 0;
        public const int OrientationNormal = 1;
        public const int OrientationFlipHorizontal = 2;
        public const int OrientationRotate180 = 3;
        public const int OrientationFlipVertical = 4;
        public const int OrientationTranspose = 5;
        public const int OrientationRotate90 = 6;
        public const int OrientationTransverse = 7;
        public const int OrientationRotate270 = 8;

        private readonly string _path;
        private readonly ExifProfile _profile;

        public ExifInterface(string filename)
        {
            _path = filename ?? throw new ArgumentNullException(nameof(filename));
            if (!File.Exists(filename)) throw new Java.IO.FileNotFoundException(filename + ": open failed: ENOENT (No such file or directory)");
            try
            {
                _profile = Image.Identify(filename)?.Metadata?.ExifProfile;
            }
            catch (UnknownImageFormatException)
            {
            }
            catch (InvalidImageContentException)
            {
            }
            _profile = _profile ?? new ExifProfile();
        }

        public ExifInterface(Stream inputStream)
        {
            try
            {
                _profile = Image.Identify(inputStream)?.Metadata?.ExifProfile;
            }
            catch (UnknownImageFormatException)
            {
            }
            _profile = _profile ?? new ExifProfile();
        }

        private IExifValue Find(string tag) => _profile.Values.FirstOrDefault(v => v.Tag.ToString() == tag || (tag == TagImageLength && v.Tag.ToString() == "ImageLength") || (tag == TagDatetime && v.Tag.ToString() == "DateTime"));

        /// <summary>The tag's value as text (numbers as decimal digits), or null when the file does not have it.</summary>
        public string GetAttribute(string tag)
        {
            var value = Find(tag)?.GetValue();
            switch (value)
            {
                case null: return null;
                // A fraction whose denominator is not 1 becomes a decimal here, such as 0.5 for
                // 1/2; Android's ExifInterface gives such a rational as its
                // "numerator/denominator" text.
                case Rational r: return r.Denominator == 1 ? r.Numerator.ToString(CultureInfo.InvariantCulture) : r.ToDouble().ToString(CultureInfo.InvariantCulture);
                case Rational[] rs: return string.Join(",", rs.Select(x => x.Numerator + "/" + x.Denominator));
                case IFormattable f: return f.ToString(null, CultureInfo.InvariantCulture);
                case Array a: return string.Join(",", a.Cast<object>());
                default: return value.ToString();
            }
        }

        public int GetAttributeInt(string tag, int defaultValue) => int.TryParse(GetAttribute(tag), NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : defaultValue;

        public double GetAttributeDouble(string tag, double defaultValue) => double.TryParse(GetAttribute(tag), NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : defaultValue;

        public void SetAttribute(string tag, string value)
        {
            // Only these five tags are written here, and any other tag, or an orientation that is
            // not a ushort, is dropped without notice; Android's ExifInterface accepts all the
            // tags it knows.
            if (tag == TagOrientation && ushort.TryParse(value, out var orientation))
            {
                _profile.SetValue(ExifTag.Orientation, orientation);
            }
            else if (tag == TagImageDescription)
            {
                _profile.SetValue(ExifTag.ImageDescription, value);
            }
            else if (tag == TagMake)
            {
                _profile.SetValue(ExifTag.Make, value);
            }
            else if (tag == TagModel)
            {
                _profile.SetValue(ExifTag.Model, value);
            }
            else if (tag == TagDatetime)
            {
                _profile.SetValue(ExifTag.DateTime, value);
            }
        }

        /// <summary>Writes the tags back into the file.</summary>
        public void SaveAttributes()
        {
            if (_path == null) throw new Java.IO.IOException("ExifInterface does not support saving attributes for the current input.");
            using (var image = Image.Load(_path))
            {
                image.Metadata.ExifProfile = _profile;
                image.Save(_path);
            }
        }
    }

    public class MediaScannerConnection : Java.Lang.Object
    {
        public interface IOnScanCompletedListener
        {
            void OnScanCompleted(string path, Android.Net.Uri uri);
        }

        /// <summary>Records the scan request (as a broadcast) and reports each file scanned.</summary>
        public static void ScanFile(Context context, string[] paths, string[] mimeTypes, IOnScanCompletedListener callback)
        {
            foreach (var path in paths ?? new string[0])
            {
                context.SendBroadcast(new Intent(Intent.ActionMediaScannerScanFile, Android.Net.Uri.FromFile(new Java.IO.File(path))));
                callback?.OnScanCompleted(path, Android.Net.Uri.FromFile(new Java.IO.File(path)));
            }
        }
    }
}
