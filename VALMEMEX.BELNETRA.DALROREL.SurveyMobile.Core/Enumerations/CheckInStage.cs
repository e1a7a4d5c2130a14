namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core
{
    /// <summary>
    /// Stage reported by a SurveyCheckInMessage during a check-in or sync. The services send
    /// SurveyDataUploading, DeletingLocalData and SurveyCheckedIn in that order; the check-in
    /// screen names the same stages Export, Archive and Notifying.
    /// </summary>
    public enum CheckInStage
    {
        Busy,
        Checkin,
        SurveyDataUploading,
        Export = SurveyDataUploading,
        UploadData,
        UploadImages,
        DeletingLocalData,
        Archive = DeletingLocalData,
        SurveyCheckedIn,
        Notifying = SurveyCheckedIn,
        Warning,
        NothingToSync,
        OpenAlert,
        End
    }
}
