/*
 * MvvmCross messenger message carrying one CorrectiveTask record and a Deleted flag; Corrective
 * stays null unless the publisher sets it.
 */
using Cirrious.MvvmCross.Plugins.Messenger;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages
{
    public class CorrectiveSavedMessage : MvxMessage
    {
        public CorrectiveSavedMessage(object sender) : base(sender) { }

        public CorrectiveTask Corrective { get; set; }
        public bool Deleted { get; set; }
    }
}
