/*
 * MvvmCross messenger message carrying an assessment guid and a Deleted flag; no failure record
 * itself is part of the payload.
 */
using System;
using Cirrious.MvvmCross.Plugins.Messenger;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages
{
    public class FailureSavedMessage : MvxMessage
    {
        public FailureSavedMessage(object sender) : base(sender) { }

        public Guid AssessmentGuid { get; set; }
        public bool Deleted { get; set; }
    }
}
