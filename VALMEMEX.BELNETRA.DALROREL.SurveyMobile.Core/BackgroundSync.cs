/*
 * Runs an automatic sync of all survey data through the resolved ISurveyService once when Start is
 * called, then again on a repeating timer until Stop is called.
 */
using System;
using System.Timers;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;
using Cirrious.CrossCore;
using Microsoft.AppCenter.Crashes;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core
{
	public static class BackgroundSync
	{
		public static int SyncMinutes { get; set; }

		private static Timer SyncTimer { get; set; }

		private static bool RequestStop { get; set; }

		public static void Start()
		{
			Mvx.Resolve<ISurveyService>().SyncAll(SyncType.AutomaticSync);

			// A value of zero or less falls back to 10 minutes, so the interval is 60000 * 10 =
			// 600000 ms.
			SyncMinutes = SyncMinutes > 0 ? SyncMinutes : 10;
			RequestStop = false;

			SyncTimer = new Timer();
			SyncTimer.Interval = 60000 * SyncMinutes;
			SyncTimer.AutoReset = true;
			SyncTimer.Elapsed += Sync;
			SyncTimer.Start();
			GC.KeepAlive(SyncTimer);
		}

		public static void Stop()
		{
			RequestStop = true;
			if (SyncTimer != null)
			{
				SyncTimer.Stop();
				SyncTimer.Dispose();
			}
		}

		private static void Sync(object sender, ElapsedEventArgs e)
		{
			try
			{
				// Elapsed runs on a pool thread and can still arrive after Stop, so this flag
				// skips that late sync.
				if (!RequestStop)
				{
					Mvx.Resolve<ISurveyService>().SyncAll(SyncType.AutomaticSync);
				}
			}
			catch (Exception ex)
			{
				Crashes.TrackError(ex);
				Mvx.TaggedError("DALROREL", ex.Message);
			}
		}
	}
}
