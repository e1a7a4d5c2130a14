using System.Collections.Generic;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;
using Cirrious.MvvmCross.Plugins.Messenger;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages
{
    /// <summary>
    /// Asks the screen to offer the auto texts for an asset question; the chosen one goes back to that question.
    /// </summary>
    public class ShowAssetAssessmentQuestionAutoTextMessage : MvxMessage
    {
        public ShowAssetAssessmentQuestionAutoTextMessage(object sender) : base(sender) { }

        public IEnumerable<string> AutoTexts { get; set; }
        public AssetQuestionViewModel AssetQuestionViewModel { get; set; }
    }
}
