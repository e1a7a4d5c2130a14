/*
 * MvvmCross messenger message reporting a result to subscribers as a Success flag plus a text
 * Message.
 */
using Cirrious.MvvmCross.Plugins.Messenger;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages
{
    public class AutoTextRefreshMessage : MvxMessage
    {
        public AutoTextRefreshMessage(object sender) : base(sender) { }

        public string Message { get; set; }
        public bool Success { get; set; }
    }
}
