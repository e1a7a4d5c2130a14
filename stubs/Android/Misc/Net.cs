// Stand-in for Android.Net.Uri (file://, content:// and other URIs; FileProvider URIs map back to their files) (Mono.Android is not on this machine).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;

namespace Android.Net
{
    public class Uri : Java.Lang.Object, IParcelable, IComparable<Uri>
    {
        /// <summary>The path segment FileProvider URIs put before the absolute file path (content://authority/root/abs/path).</summary>
        internal const string FileProviderRoot = "root";

        private readonly string _text;

        protected Uri(string text)
        {
            _text = text ?? string.Empty;
            var colon = _text.IndexOf(':');
            var slash = _text.IndexOf('/');
            if (colon > 0 && (slash < 0 || colon < slash))
            {
                Scheme = _text.Substring(0, colon);
                SchemeSpecificPart = _text.Substring(colon + 1);
            }
            else
            {
                SchemeSpecificPart = _text;
            }
            var rest = SchemeSpecificPart;
            var fragmentIndex = rest.IndexOf('#');
            if (fragmentIndex >= 0)
            {
                Fragment = System.Uri.UnescapeDataString(rest.Substring(fragmentIndex + 1));
                rest = rest.Substring(0, fragmentIndex);
            }
            var queryIndex = rest.IndexOf('?');
            if (queryIndex >= 0)
            {
                Query = rest.Substring(queryIndex + 1);
                rest = rest.Substring(0, queryIndex);
            }
            if (rest.StartsWith("//"))
            {
                var end = rest.IndexOf('/', 2);
                Authority = end < 0 ? rest.Substring(2) : rest.Substring(2, end - 2);
                EncodedPath = end < 0 ? string.Empty : rest.Substring(end);
            }
            else
            {
                EncodedPath = rest;
            }
        }

        public static readonly Uri Empty = new Uri(string.Empty);

        public string Scheme { get; }
        public string SchemeSpecificPart { get; }
        public string Authority { get; }
        public string Host => Authority?.Split('@').Last().Split(':')[0];
        public string EncodedPath { get; }
        public string Path => EncodedPath == null ? null : System.Uri.UnescapeDataString(EncodedPath);
        public string Query { get; }
        public string Fragment { get; }
        public bool IsAbsolute => Scheme != null;
        public bool IsRelative => Scheme == null;
        public IList<string> PathSegments => (Path ?? string.Empty).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).ToList();
        public string LastPathSegment => PathSegments.LastOrDefault();

        public static Uri Parse(string uriString) => new Uri(uriString ?? throw new ArgumentNullException(nameof(uriString)));

        public static Uri FromFile(Java.IO.File file)
        {
            if (file == null) throw new ArgumentNullException(nameof(file));
            return new Uri("file://" + Encode(file.AbsolutePath));
        }

        public static Uri WithAppendedPath(Uri baseUri, string pathSegment)
        {
            return new Uri(baseUri._text.TrimEnd('/') + "/" + System.Uri.EscapeDataString(pathSegment));
        }

        public static string Encode(string s) => string.Join("/", (s ?? string.Empty).Split('/').Select(System.Uri.EscapeDataString));

        public static string Decode(string s) => s == null ? null : System.Uri.UnescapeDataString(s);

        public string GetQueryParameter(string key)
        {
            if (Query == null) return null;
            foreach (var pair in Query.Split('&'))
            {
                var parts = pair.Split(new[] { '=' }, 2);
                if (System.Uri.UnescapeDataString(parts[0]) == key) return parts.Length > 1 ? System.Uri.UnescapeDataString(parts[1].Replace('+', ' ')) : string.Empty;
            }
            return null;
        }

        /// <summary>
        /// The file a URI stands for: the path of a file:// URI, or of a content:// URI made by
        /// FileProvider.GetUriForFile; null for other URIs (a host-side helper).
        /// </summary>
        public static string ToFilePath(Uri uri)
        {
            if (uri == null) return null;
            if (uri.Scheme == "file") return uri.Path;
            if (uri.Scheme == "content")
            {
                var segments = uri.PathSegments;
                if (segments.Count > 1 && segments[0] == FileProviderRoot)
                {
                    return "/" + string.Join("/", segments.Skip(1));
                }
            }
            if (uri.Scheme == null && uri.Path != null && uri.Path.StartsWith("/")) return uri.Path;
            return null;
        }

        public int CompareTo(Uri other) => string.CompareOrdinal(_text, other?._text);
        public override string ToString() => _text;
        public override bool Equals(object obj) => obj is Uri u && u._text == _text;
        public override int GetHashCode() => _text.GetHashCode();
    }

    /// <summary>
    /// Has no members here; on a device this class reports and watches the network state.
    /// </summary>
    public class ConnectivityManager : Java.Lang.Object
    {
    }
}
