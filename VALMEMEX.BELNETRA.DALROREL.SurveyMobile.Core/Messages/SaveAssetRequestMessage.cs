using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using Cirrious.MvvmCross.Plugins.Messenger;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
    /// <summary>
    /// Asks for the edited asset to be saved (AddingAsset for a new one), or reports that the edit was cancelled.
    /// </summary>
    public class SaveAssetRequestMessage : MvxMessage
    {
        public SaveAssetRequestMessage(object sender) : base(sender) { }

        public Asset Asset { get; set; }
        public bool AddingAsset { get; set; }
        public bool Cancelled { get; set; }
    }
}
