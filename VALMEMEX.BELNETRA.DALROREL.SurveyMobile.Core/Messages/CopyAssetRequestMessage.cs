using System;
using Cirrious.MvvmCross.Plugins.Messenger;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
    /// <summary>
    /// Asks for an asset to be copied into a location under a new name.
    /// </summary>
    public class CopyAssetRequestMessage : MvxMessage
    {
        public CopyAssetRequestMessage(object sender) : base(sender) { }

        public Guid FromAsset { get; set; }
        public Guid ToLocation { get; set; }
        public string ToAssetName { get; set; }
        public bool Cancelled { get; set; }
    }
}
