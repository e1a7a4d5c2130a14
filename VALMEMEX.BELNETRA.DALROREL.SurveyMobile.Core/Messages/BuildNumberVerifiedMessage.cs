/*
 * MvvmCross messenger message with the same Success and Message pair, published as its own type so
 * subscribers can tell it apart.
 */
using Cirrious.MvvmCross.Plugins.Messenger;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages
{
    public class BuildNumberVerifiedMessage : MvxMessage
    {
        public BuildNumberVerifiedMessage(object sender) : base(sender) { }

        public string Message { get; set; }
        public bool Success { get; set; }
    }
}
