/*
 * Parses a string into a Guid. new Guid throws FormatException when the text is not in a Guid
 * format.
 */
using System;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core
{
	public static class ExtensionMethods
	{
		public static Guid ToGuid(this string str)
		{
			return new Guid(str);
		}
	}
}
