/*
 * Event arguments that carry a web service error message to event handlers.
 */
namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core
{
    using System;

    public class WebServiceErrorEventArgs : EventArgs
    {
        /// <summary>
        /// The private setter leaves the message read-only outside this class.
        /// </summary>
        public string Message { get; private set; }

        public WebServiceErrorEventArgs(string message)
        {
            Message = message;
        }
    }
}
