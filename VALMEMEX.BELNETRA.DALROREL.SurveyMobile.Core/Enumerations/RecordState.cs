namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core
{
    /// <summary>
    /// Sync state of a local row, stored as RecordStateId. The numbers match the SQL in the
    /// repositories: 1, 2 and 3 are the live states (Clean, New, Dirty), 4 is Deleted, a location
    /// reset goes New (2) and Dirty (3) back to Clean (1), and -3 marks a draft that was never
    /// answered. 0 is the value of a row never stored (a fresh model), read as None or Undefined.
    /// </summary>
    public enum RecordState
    {
        Draft = -3,
        None = 0,
        Undefined = 0,
        Clean = 1,
        New = 2,
        Dirty = 3,
        Deleted = 4,
        Review = 5
    }
}
