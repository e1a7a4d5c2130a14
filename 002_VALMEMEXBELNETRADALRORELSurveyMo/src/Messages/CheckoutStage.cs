namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages
{
    /// <summary>
    /// Stage reported by a SurveyCheckoutMessage. The survey service runs them in this order:
    /// assessment types, table types, asset types, failure types, download, save, lock, then
    /// Completed (which the check-out screens call Complete). The numbered stages and the
    /// building check-out stages are the ones the check-out screens show progress for.
    /// </summary>
    public enum CheckoutStage
    {
        UpdatingAssessmentTypesStarted,
        UpdatingAssessmentTypesCompleted,
        UpdatingTableTypesStarted,
        UpdatingTableTypesCompleted,
        UpdatingAssetTypesStarted,
        UpdatingAssetTypesCompleted,
        UpdatingFailureTypesStarted,
        UpdatingFailureTypesCompleted,
        DownLoadSurveyDataStarted,
        DownLoadSurveyDataCompleted,
        SavingSurveyDataStarted,
        SavingSurveyDataCompleted,
        LockingSurveyStarted,
        LockingSurveyCompleted,
        Completed,
        Complete = Completed,

        Stage_0,
        Stage_10,
        Stage_11,
        Stage_12,
        Stage_13,
        Stage_14,
        Stage_15,
        Stage_20,
        Stage_21,
        Stage_25,
        Stage_26,
        Stage_27,
        Stage_28,
        Stage_29,

        Start,
        SentinelReady,
        SentinelComplete,
        SyncStart,
        SyncTablesComplete,
        StartZip,
        FinishZip,
        FinishUpload,
        FinishSentinelProcessing,
        FinishZipPhotos,
        FinishUploadPhotos,
        SentinelReady2
    }
}
