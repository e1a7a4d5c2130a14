/*
 * MvvmCross messenger message with one flag, NothingToSave; the constructor only passes the sender
 * on to MvxMessage.
 */
using Cirrious.MvvmCross.Plugins.Messenger;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages
{
    public class AssessmentSavedMessage : MvxMessage
    {
        public AssessmentSavedMessage(object sender) : base(sender) { }

        public bool NothingToSave { get; set; }
    }
}
