namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core
{
    /// <summary>
    /// How a location data prompt is shown, stored as PromptTypeId; same numbers as
    /// SurveyDataPromptType.
    /// </summary>
    public enum LocationDataPromptType
    {
        TextBox = 1,
        TextArea = 2,
        SubHeading = 4,
        Dropdown = 5,
        DatePicker = 6
    }
}
