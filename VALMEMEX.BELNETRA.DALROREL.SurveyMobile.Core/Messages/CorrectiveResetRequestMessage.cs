/*
 * MvvmCross messenger message carrying a failure guid and a task guid, both Guid.Empty unless the
 * publisher sets them.
 */
using Cirrious.MvvmCross.Plugins.Messenger;
using System;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages
{
    public class CorrectiveResetRequestMessage : MvxMessage
    {
        public CorrectiveResetRequestMessage(object sender) : base(sender) { }

        public Guid FailureGuid { get; set; }
        public Guid TaskGuid { get; set; }
    }
}
