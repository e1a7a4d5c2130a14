using Cirrious.MvvmCross.Plugins.Messenger;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages
{
    /// <summary>
    /// Reports one stage of a survey check-out; Success and Message give its outcome.
    /// </summary>
    public class SurveyCheckoutMessage : MvxMessage
    {
        public SurveyCheckoutMessage(object sender) : base(sender) { }

        public CheckoutStage Stage { get; set; }
        public bool Success { get; set; }
        public string Message { get; set; }
    }
}
