using System.Collections.Generic;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using Cirrious.MvvmCross.Plugins.Messenger;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages
{
    /// <summary>
    /// Carries the surveys fetched from the server; Success and Message report the outcome.
    /// </summary>
    public class GotSurveysMessage : MvxMessage
    {
        public GotSurveysMessage(object sender) : base(sender) { }

        public string Message { get; set; }
        public bool Success { get; set; }
        public List<Survey> Surveys { get; set; }
    }
}
