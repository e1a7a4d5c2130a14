using System;
using Cirrious.MvvmCross.Plugins.Messenger;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages
{
    /// <summary>
    /// Asks for headings to be removed from the location given by LocationGuid in the survey.
    /// </summary>
    public class RemoveHeadingRequestMessage : MvxMessage
    {
        public RemoveHeadingRequestMessage(object sender) : base(sender) { }

        public int SurveyId { get; set; }
        public int[] Headings { get; set; }
        public Guid LocationGuid { get; set; }
        public bool Cancelled { get; set; }
    }
}
