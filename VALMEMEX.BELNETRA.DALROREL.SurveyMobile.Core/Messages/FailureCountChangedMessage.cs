/*
 * MvvmCross messenger message naming an assessment guid and a failure guid, both Guid.Empty unless
 * the publisher sets them.
 */
using System;
using Cirrious.MvvmCross.Plugins.Messenger;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages
{
    public class FailureCountChangedMessage : MvxMessage
    {
        public FailureCountChangedMessage(object sender) : base(sender) { }

        public Guid AssessmentGuid { get; set; }
        public Guid FailureGuid { get; set; }
    }
}
