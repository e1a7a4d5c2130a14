/*
 * MvvmCross messenger message returning one Document with a Success flag and a text Message;
 * Document is null unless the publisher sets it.
 */
using Cirrious.MvvmCross.Plugins.Messenger;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages
{
    public class GotDocumentMessage : MvxMessage
    {
        public string Message { get; set; }
        public bool Success { get; set; }
        public Document Document { get; set; }

        public GotDocumentMessage(object sender) : base(sender) { }
    }
}
