/*
 * MvvmCross messenger message carrying an integer Headings array, a LocationGuid and a Cancelled
 * flag to its subscribers.
 */
using Cirrious.MvvmCross.Plugins.Messenger;
using System;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages
{
    public class AddHeadingRequestMessage : MvxMessage
    {
        public AddHeadingRequestMessage(object sender) : base(sender) { }

        public int[] Headings { get; set; }
        public Guid LocationGuid { get; set; }
        public bool Cancelled { get; set; }
    }
}
