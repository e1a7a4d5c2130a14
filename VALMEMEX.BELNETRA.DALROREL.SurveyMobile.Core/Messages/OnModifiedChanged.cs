/*
 * MvvmCross messenger message whose only payload is a Cancelled flag for subscribers.
 */
using Cirrious.MvvmCross.Plugins.Messenger;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages
{
    public class OnModifiedChanged : MvxMessage
    {
        public OnModifiedChanged(object sender) : base(sender) { }

        public bool Cancelled { get; set; }
    }
}
