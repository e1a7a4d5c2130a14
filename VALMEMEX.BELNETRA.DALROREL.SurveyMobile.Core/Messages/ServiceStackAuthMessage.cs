using Cirrious.MvvmCross.Plugins.Messenger;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages
{
    /// <summary>
    /// Result of a credentials sign-in; UnauthorisedError tells a refusal (401) from other failures.
    /// </summary>
    public class ServiceStackAuthMessage : MvxMessage
    {
        public ServiceStackAuthMessage(object sender) : base(sender) { }

        public string Message { get; set; }
        public bool Success { get; set; }
        public bool UnauthorisedError { get; set; }
    }
}
