namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core
{
    /// <summary>
    /// How a survey data prompt is shown, stored as PromptTypeId. Subheading and DropDown are
    /// the names the views use for SubHeading and DropdownList.
    /// </summary>
    public enum SurveyDataPromptType
    {
        TextBox = 1,
        TextArea = 2,
        YesNo = 3,
        SubHeading = 4,
        Subheading = SubHeading,
        DropdownList = 5,
        DropDown = DropdownList,
        DatePicker = 6
    }
}
