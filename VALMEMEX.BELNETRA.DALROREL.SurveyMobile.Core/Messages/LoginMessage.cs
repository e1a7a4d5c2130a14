using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using Cirrious.MvvmCross.Plugins.Messenger;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages
{
    /// <summary>
    /// Result of a log-in: the user on success, the reason in Message on failure.
    /// </summary>
    public class LoginMessage : MvxMessage
    {
        public LoginMessage(object sender) : base(sender) { }

        public string Message { get; set; }
        public bool Success { get; set; }
        public User User { get; set; }
    }
}
