namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core
{
    /// <summary>
    /// Which sync is running (CheckInLock.ServiceIsRunning); NoSync is the resting value.
    /// </summary>
    public enum SyncType
    {
        NoSync = 0,
        ManualSync = 1,
        AutomaticSync = 2,
        ManualCheckIn = 3,

        // The names the settings screen uses for the same values.
        None = NoSync,
        On_Demand = ManualSync
    }
}
