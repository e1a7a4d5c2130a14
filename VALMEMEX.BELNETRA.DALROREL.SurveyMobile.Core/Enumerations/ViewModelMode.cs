namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core
{
    /// <summary>
    /// Whether an edit screen adds a new record or edits an existing one.
    /// </summary>
    public enum ViewModelMode
    {
        Add,
        Edit,

        // The name the asset screen uses for Add.
        @new = Add
    }
}
