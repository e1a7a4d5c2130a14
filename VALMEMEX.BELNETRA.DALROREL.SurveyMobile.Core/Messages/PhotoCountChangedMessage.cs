/*
 * MvvmCross messenger message naming an assessment guid and a failure guid, shaped like
 * FailureCountChangedMessage but published as its own type.
 */
using System;
using Cirrious.MvvmCross.Plugins.Messenger;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages
{
    public class PhotoCountChangedMessage : MvxMessage
    {
        public PhotoCountChangedMessage(object sender) : base(sender) { }

        public Guid AssessmentGuid { get; set; }
        public Guid FailureGuid { get; set; }
    }
}
