/*
 * Messenger payload reporting a location fetch's result: a success flag, a text message and the
 * fetched locations, tagged with the sender.
 */
using Cirrious.MvvmCross.Plugins.Messenger;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using System.Collections.Generic;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages
{
    public class GotLocationsMessage : MvxMessage
    {
        public string Message { get; set; }
        public bool Success { get; set; }
        /// <summary>
        /// The class ties no property to another, so the publisher sets each one.
        /// </summary>
        public List<Location> Locations { get; set; }
        public GotLocationsMessage(object sender) : base(sender)
        {
        }
    }
}
