/*
 * MvvmCross messenger message whose only payload is a Deleted flag for subscribers to read.
 */
using Cirrious.MvvmCross.Plugins.Messenger;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages
{
    public class AssessmentCountChangedMessage : MvxMessage
    {
        public AssessmentCountChangedMessage(object sender) : base(sender) { }

        public bool Deleted { get; set; }
    }
}
