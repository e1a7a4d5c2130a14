using Cirrious.MvvmCross.Plugins.Messenger;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core
{
    /// <summary>
    /// Reports one stage of a check-in or sync; CheckIn tells a check-in from a sync.
    /// </summary>
    public class SurveyCheckInMessage : MvxMessage
    {
        public SurveyCheckInMessage(object sender) : base(sender) { }

        public CheckInStage Stage { get; set; }
        public bool Success { get; set; }
        public string Message { get; set; }
        public bool CheckIn { get; set; }
    }
}
