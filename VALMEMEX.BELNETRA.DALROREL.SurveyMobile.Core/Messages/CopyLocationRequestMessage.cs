/*
 * MvvmCross messenger message carrying a source location guid, a parent location guid, a target
 * name and a Cancelled flag to its subscribers.
 */
using Cirrious.MvvmCross.Plugins.Messenger;
using System;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages
{
    public class CopyLocationRequestMessage : MvxMessage
    {
        public CopyLocationRequestMessage(object sender) : base(sender) { }

        public Guid FromLocation { get; set; }
        public Guid ToParentLocation { get; set; }
        public string ToLocationName { get; set; }
        public bool Cancelled { get; set; }
    }
}
