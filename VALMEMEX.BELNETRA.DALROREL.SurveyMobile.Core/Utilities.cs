using System;
using System.IO;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core
{
	public static class Utilities
	{
		public static String MakeRelativePath(String fromPath, String toPath)
		{
			// Null or empty input throws. Text that is not an absolute URI makes new Uri throw
			// UriFormatException.
			if (String.IsNullOrEmpty(fromPath)) throw new ArgumentNullException("fromPath");
			if (String.IsNullOrEmpty(toPath)) throw new ArgumentNullException("toPath");

			Uri fromUri = new Uri(fromPath);
			Uri toUri = new Uri(toPath);

			if (fromUri.Scheme != toUri.Scheme) { return toPath; } // path can't be made relative.

			String relativePath = Uri.UnescapeDataString(fromUri.MakeRelativeUri(toUri).ToString());

			// For file URIs, the '/' separators are replaced with the platform's separator.
			if (toUri.Scheme.ToUpperInvariant() == "FILE")
			{
				relativePath = relativePath.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);
			}

			return relativePath;
		}
	}
}
