/*
 * MvvmCross messenger message returning a list of ClientDTO objects with a Success flag and a text
 * Message; Clients stays null unless the publisher sets it, so a subscriber that skips Success may
 * read null.
 */
using System.Collections.Generic;
using Cirrious.MvvmCross.Plugins.Messenger;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.DTO;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages
{
    public class GotClientsMessage : MvxMessage
    {
        public string Message { get; set; }
        public bool Success { get; set; }
        public List<ClientDTO> Clients { get; set; }

        public GotClientsMessage(object sender) : base(sender) { }
    }
}
