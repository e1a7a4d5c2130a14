/*
 * Reads a custom attribute from an enum member and returns null when that member does not have the
 * attribute.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core
{
	public static class Extensions
	{
		public static TAttribute GetAttribute<TAttribute>(this Enum enumValue) where TAttribute : Attribute
		{
			// A value with no member of the name ToString gives, such as an undefined number,
			// makes First throw.
			return enumValue.GetType()
				.GetMember(enumValue.ToString())
				.First()
				.GetCustomAttribute<TAttribute>();
		}
	}
}
