using VALMEMEX.BELNETRA.DALROREL.DTO.Responses;
using Cirrious.MvvmCross.Plugins.Messenger;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages
{
    /// <summary>
    /// Carries the survey data downloaded for a check-out, to be saved locally.
    /// </summary>
    public class SurveysDataDownloadedMessage : MvxMessage
    {
        public SurveysDataDownloadedMessage(object sender) : base(sender) { }

        public DownloadSurveysResponse SurveysData { get; set; }
    }
}
