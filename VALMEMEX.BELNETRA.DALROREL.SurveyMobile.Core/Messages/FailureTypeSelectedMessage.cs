/*
 * MvvmCross messenger message that hands one FailureType record to subscribers; the constructor
 * only passes the sender on to MvxMessage.
 */
using Cirrious.MvvmCross.Plugins.Messenger;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages
{
    public class FailureTypeSelectedMessage : MvxMessage
    {
        public FailureTypeSelectedMessage(object sender) : base(sender) { }

        public FailureType FailureType { get; set; }
    }
}
