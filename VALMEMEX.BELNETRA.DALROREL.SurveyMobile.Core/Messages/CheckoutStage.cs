namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages
{
    /// <summary>
    /// Stage reported by a SurveyCheckoutMessage. The survey service runs them in this order:
    /// assessment types, table types, asset types, failure types, download, save, lock, then
    /// Completed (which the check-out screens call Complete). The check-out screens show progress
    /// under other names for the same stages: CheckoutSurveysView's numbered stages are the
    /// fourteen stages before Completed in order; SelectBuildingView's names are the twelve the
    /// building check-out runs (it skips the failure types).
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

        Stage_0 = UpdatingAssessmentTypesStarted,
        Stage_10 = UpdatingAssessmentTypesCompleted,
        Stage_11 = UpdatingTableTypesStarted,
        Stage_12 = UpdatingTableTypesCompleted,
        Stage_13 = UpdatingAssetTypesStarted,
        Stage_14 = UpdatingAssetTypesCompleted,
        Stage_15 = UpdatingFailureTypesStarted,
        Stage_20 = UpdatingFailureTypesCompleted,
        Stage_21 = DownLoadSurveyDataStarted,
        Stage_25 = DownLoadSurveyDataCompleted,
        Stage_26 = SavingSurveyDataStarted,
        Stage_27 = SavingSurveyDataCompleted,
        Stage_28 = LockingSurveyStarted,
        Stage_29 = LockingSurveyCompleted,

        Start = UpdatingAssessmentTypesStarted,
        SentinelReady = UpdatingAssessmentTypesCompleted,
        SentinelComplete = UpdatingTableTypesStarted,
        SyncStart = UpdatingTableTypesCompleted,
        SyncTablesComplete = UpdatingAssetTypesStarted,
        StartZip = UpdatingAssetTypesCompleted,
        FinishZip = DownLoadSurveyDataStarted,
        FinishUpload = DownLoadSurveyDataCompleted,
        FinishSentinelProcessing = SavingSurveyDataStarted,
        FinishZipPhotos = SavingSurveyDataCompleted,
        FinishUploadPhotos = LockingSurveyStarted,
        SentinelReady2 = LockingSurveyCompleted
    }
}
