/*
 * MvvmCross messenger message whose only payload is the AssetAssessmentViewModelGuid value,
 * Guid.Empty unless the publisher sets it.
 */
using Cirrious.MvvmCross.Plugins.Messenger;
using System;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages
{
    public class AssessmentResetRequestMessage : MvxMessage
    {
        public AssessmentResetRequestMessage(object sender) : base(sender) { }

        public Guid AssetAssessmentViewModelGuid { get; set; }
    }
}
