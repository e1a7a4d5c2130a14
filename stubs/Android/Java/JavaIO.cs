// Stand-in for Java.IO.File and its exceptions, over the real file system (Mono.Android is not on this machine).
using System;
using System.IO;
using System.Linq;

namespace Java.IO
{
    public class IOException : Java.Lang.Exception
    {
        public IOException() { }
        public IOException(string message) : base(message) { }
    }

    public class FileNotFoundException : IOException
    {
        public FileNotFoundException() { }
        public FileNotFoundException(string message) : base(message) { }
    }

    public interface ISerializable
    {
    }

    /// <summary>A path on the real file system, with the members of java.io.File the app calls.</summary>
    public class File : Java.Lang.Object, ISerializable, IComparable<File>
    {
        public static readonly string Separator = "/";
        public static readonly char SeparatorChar = '/';

        public File(string pathname)
        {
            if (pathname == null) throw new ArgumentNullException(nameof(pathname));
            Path = Normalize(pathname);
        }

        public File(string parent, string child)
        {
            if (child == null) throw new ArgumentNullException(nameof(child));
            Path = parent == null ? Normalize(child) : Normalize(System.IO.Path.Combine(parent, child.TrimStart('/')));
        }

        public File(File parent, string child)
            : this(parent?.Path, child)
        {
        }

        public File(Java.Net.URI uri)
            : this(uri.Path)
        {
        }

        private static string Normalize(string path)
        {
            if (path.Length > 1)
            {
                path = path.TrimEnd('/');
            }
            return path;
        }

        public string Path { get; }
        public string AbsolutePath => System.IO.Path.GetFullPath(Path);
        public File AbsoluteFile => new File(AbsolutePath);
        /// <summary>
        /// Here the canonical path is only the absolute path; java.io.File's canonical path also
        /// resolves symbolic links.
        /// </summary>
        public string CanonicalPath => System.IO.Path.GetFullPath(Path);
        public File CanonicalFile => new File(CanonicalPath);
        public string Name => System.IO.Path.GetFileName(Path);
        public string Parent => System.IO.Path.GetDirectoryName(Path);
        public File ParentFile => Parent == null ? null : new File(Parent);
        public bool IsDirectory => Directory.Exists(Path);
        public bool IsFile => System.IO.File.Exists(Path);
        public bool IsHidden => Name.StartsWith(".");
        public bool IsAbsolute => System.IO.Path.IsPathRooted(Path);

        public bool Exists() => System.IO.File.Exists(Path) || Directory.Exists(Path);
        /// <summary>
        /// Here any path that exists counts as readable, and writable at 77, whatever its
        /// permissions; java.io.File also checks that the process may read or write it.
        /// </summary>
        public bool CanRead() => Exists();
        public bool CanWrite() => Exists();

        public long Length() => IsFile ? new FileInfo(Path).Length : 0;

        public long LastModified() => Exists() ? new DateTimeOffset(System.IO.File.GetLastWriteTimeUtc(Path)).ToUnixTimeMilliseconds() : 0;

        public bool SetLastModified(long time)
        {
            if (!Exists()) return false;
            System.IO.File.SetLastWriteTimeUtc(Path, DateTimeOffset.FromUnixTimeMilliseconds(time).UtcDateTime);
            return true;
        }

        public bool Mkdir()
        {
            if (Exists() || ParentFile == null || !ParentFile.IsDirectory) return false;
            Directory.CreateDirectory(Path);
            return true;
        }

        public bool Mkdirs()
        {
            if (Exists()) return false;
            try
            {
                Directory.CreateDirectory(Path);
                return true;
            }
            catch (System.IO.IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        public bool CreateNewFile()
        {
            if (Exists()) return false;
            using (System.IO.File.Create(Path)) { }
            return true;
        }

        /// <summary>Deletes a file or an empty folder, as java.io.File does.</summary>
        public bool Delete()
        {
            try
            {
                if (System.IO.File.Exists(Path))
                {
                    System.IO.File.Delete(Path);
                    return true;
                }
                if (Directory.Exists(Path) && !Directory.EnumerateFileSystemEntries(Path).Any())
                {
                    Directory.Delete(Path);
                    return true;
                }
            }
            catch (System.IO.IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
            return false;
        }

        /// <summary>
        /// Empty here, so nothing is deleted at exit; java.io.File deletes the path when the
        /// virtual machine shuts down.
        /// </summary>
        public void DeleteOnExit()
        {
        }

        public bool RenameTo(File dest)
        {
            try
            {
                if (System.IO.File.Exists(Path))
                {
                    System.IO.File.Move(Path, dest.Path);
                    return true;
                }
                if (Directory.Exists(Path))
                {
                    Directory.Move(Path, dest.Path);
                    return true;
                }
            }
            catch (System.IO.IOException)
            {
            }
            return false;
        }

        /// <summary>The entries of a folder; null when this is not a readable folder (as on a device).</summary>
        public File[] ListFiles()
        {
            if (!Directory.Exists(Path)) return null;
            try
            {
                // The entries come back in ordinal name order here; java.io.File promises no
                // order.
                return Directory.EnumerateFileSystemEntries(Path).OrderBy(p => p, StringComparer.Ordinal).Select(p => new File(p)).ToArray();
            }
            catch (UnauthorizedAccessException)
            {
                return null;
            }
        }

        public string[] List()
        {
            return ListFiles()?.Select(f => f.Name).ToArray();
        }

        /// <summary>
        /// These setters change no permission bits here and report only whether the path exists;
        /// java.io.File changes the bits and reports whether that worked.
        /// </summary>
        public bool SetReadable(bool readable) => Exists();
        public bool SetReadable(bool readable, bool ownerOnly) => Exists();
        public bool SetWritable(bool writable) => Exists();
        public bool SetWritable(bool writable, bool ownerOnly) => Exists();
        public bool SetExecutable(bool executable) => Exists();

        public long FreeSpace => new DriveInfo(AbsolutePath).AvailableFreeSpace;
        public long TotalSpace => new DriveInfo(AbsolutePath).TotalSize;
        public long UsableSpace => FreeSpace;

        public Java.Net.URI ToURI() => new Java.Net.URI("file://" + AbsolutePath);

        public int CompareTo(File other) => string.CompareOrdinal(Path, other?.Path);
        public override string ToString() => Path;
        public override bool Equals(object obj) => obj is File f && f.Path == Path;
        public override int GetHashCode() => Path.GetHashCode();
    }
}

namespace Java.Net
{
    public class URI : Java.Lang.Object
    {
        private readonly System.Uri _uri;

        public URI(string uri)
        {
            _uri = new System.Uri(uri, UriKind.RelativeOrAbsolute);
            Text = uri;
        }

        private string Text { get; }
        public string Scheme => _uri.IsAbsoluteUri ? _uri.Scheme : null;
        public string Path => _uri.IsAbsoluteUri ? System.Uri.UnescapeDataString(_uri.AbsolutePath) : Text;
        public override string ToString() => Text;
    }
}
