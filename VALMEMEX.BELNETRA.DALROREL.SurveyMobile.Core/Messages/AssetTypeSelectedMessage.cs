/*
 * MvvmCross messenger message carrying an AssetType, a Selected flag and a list of Assessment
 * records in InvalidAssessments, which stays null unless a publisher sets it.
 */
using Cirrious.MvvmCross.Plugins.Messenger;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using System.Collections.Generic;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages
{
    public class AssetTypeSelectedMessage : MvxMessage
    {
        public AssetTypeSelectedMessage(object sender) : base(sender) { }

        public AssetType AssetType { get; set; }
        public bool Selected { get; set; }
        public List<Assessment> InvalidAssessments { get; set; }
    }
}
