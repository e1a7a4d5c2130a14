/*
 * A display row for one asset within an assessment. DisplayName and ToString give "location,
 * asset" (for example "Kitchen, Boiler 1"), and DataString joins the Data entries with ", ".
 */
using Cirrious.MvvmCross.ViewModels;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
    public class AssetTableRowViewModel : MvxViewModel
    {
        public AssetTableRowViewModel()
        {
            this.Data = new List<String>();
        }

        public Guid AssetGuid { get; set; }
        public Guid AssessmentGuid { get; set; }
        public String AssetName { get; set; }
        public String LocationName { get; set; }
        /// <summary>
        /// Starts as an empty list in the constructor, so DataString gives an empty string rather
        /// than failing when nothing has been added.
        /// </summary>
        public List<String> Data { get; set; }

        public String DisplayName
        {
            get { return String.Format("{0}, {1}", this.LocationName, this.AssetName); }
        }

        public String DataString
        {
            get { return String.Join(", ", this.Data); }
        }

        public override string ToString()
        {
            return this.DisplayName;
        }
    }
}
