namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core
{
    /// <summary>
    /// Thread-safe holder of the sync type the background service is running
    /// </summary>
    public sealed class CheckInLock
    {
        /// <summary>
        /// All reads and writes go through syncRoot.
        /// </summary>
        private static volatile SyncType instance;
        private static object syncRoot = new object();
        /// <summary>
        /// Holds the sync type currently running, shared across the whole process.
        /// </summary>
        public static SyncType ServiceIsRunning
        {
            get
            {
                lock (syncRoot)
                {
                    return instance;
                }
            }
            set
            {
                lock (syncRoot)
                {
                    instance = value;
                }
            }
        }
    }
}
