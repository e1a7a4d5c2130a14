/*
 * MvvmCross messenger message carrying error text and a Cancelled flag to subscribers of this
 * type.
 */
using Cirrious.MvvmCross.Plugins.Messenger;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages
{
    public class ErrorMessage : MvxMessage
    {
        public ErrorMessage(object sender) : base(sender) { }

        public string Message { get; set; }
        public bool Cancelled { get; set; }
    }
}
