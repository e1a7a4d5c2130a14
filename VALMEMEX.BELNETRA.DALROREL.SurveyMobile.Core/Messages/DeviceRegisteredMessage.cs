/*
 * MvvmCross messenger message carrying a numeric DeviceId, an IsAllowed flag, a Success flag and a
 * text Message to its subscribers.
 */
using Cirrious.MvvmCross.Plugins.Messenger;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages
{
    public class DeviceRegisteredMessage : MvxMessage
    {
        public DeviceRegisteredMessage(object sender) : base(sender) { }

        public int DeviceId { get; set; }
        public bool IsAllowed { get; set; }
        public string Message { get; set; }
        public bool Success { get; set; }
    }
}
