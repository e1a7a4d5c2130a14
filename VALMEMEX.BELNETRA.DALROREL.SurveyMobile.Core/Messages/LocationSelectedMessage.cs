using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using Cirrious.MvvmCross.Plugins.Messenger;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages
{
    /// <summary>
    /// Reports the location picked in the location list for the given destination type, or that none was picked.
    /// </summary>
    public class LocationSelectedMessage : MvxMessage
    {
        public LocationSelectedMessage(object sender) : base(sender) { }

        public LocationType DestinationType { get; set; }
        public Location Location { get; set; }
        public bool Selected { get; set; }
    }
}
