/*
 * Implements the MvvmCross trace interface with methods whose bodies do nothing, so any trace sent
 * to this class writes no output.
 */
using System;
using Cirrious.CrossCore.Platform;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core
{
	public class DebugTrace : IMvxTrace
	{
		public void Trace(MvxTraceLevel level, string tag, Func<string> message)
		{
		}

		public void Trace(MvxTraceLevel level, string tag, string message)
		{
		}

		public void Trace(MvxTraceLevel level, string tag, string message, params object[] args)
		{
			try
			{
			}
			catch (FormatException)
			{
				Trace(MvxTraceLevel.Error, tag, "Exception during trace of {0} {1} {2}", level, message);
			}
		}
	}
}
