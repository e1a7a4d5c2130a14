/*
 * MvvmCross messenger message whose only payload is an AssessmentGuid, left as Guid.Empty unless
 * the publisher sets it.
 */
using Cirrious.MvvmCross.Plugins.Messenger;
using System;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages
{
    public class FailureResetRequestMessage : MvxMessage
    {
        public FailureResetRequestMessage(object sender) : base(sender) { }

        public Guid AssessmentGuid { get; set; }
    }
}
