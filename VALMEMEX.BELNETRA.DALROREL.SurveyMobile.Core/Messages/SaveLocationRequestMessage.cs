using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using Cirrious.MvvmCross.Plugins.Messenger;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
    /// <summary>
    /// Asks for the edited location to be saved (AddingLocation for a new one), or reports that the edit was cancelled.
    /// </summary>
    public class SaveLocationRequestMessage : MvxMessage
    {
        public SaveLocationRequestMessage(object sender) : base(sender) { }

        public Location Location { get; set; }
        public bool AddingLocation { get; set; }
        public bool Cancelled { get; set; }
    }
}
