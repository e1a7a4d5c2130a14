/*
 * SQLite row for an asset, keyed by Guid, with RecordStateId wrapped as an enum. Assessments and
 * AssetType are not stored; they stay null until LoadAssessments or LoadAssetType fills them
 * through resolved services. AssessmentCount builds a localized label from the loaded list.
 */
using System;
using SQLite;
using System.Collections.Generic;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;
using Cirrious.CrossCore;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Resx;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models
{
    /// <summary>
    /// Asset - building, floor, room, etc that has assessments done on it
    /// </summary>
    public class Asset
    {
		[PrimaryKey]
		public Guid Guid { get; set; }

		public int? AssetId { get; set; }

		[MaxLength(50)]
		public string AssetIdentifier { get; set; }

		[Indexed]
		public int AssetTypeId { get; set; }

		[Indexed]
		public Guid LocationGuid { get; set; }

		public int Status { get; set; }

		public int CreatedBySurveyId { get; set; }

		public int LastUpdatedBySurveyId { get; set; }

		public string Comments { get; set; }

		public DateTime LastUpdated { get; set; }

		public int LastUpdatedByUserId { get; set; }

        #region  RecordStatus
        public int RecordStateId { get; set; }

		[Ignore]
		public RecordState RecordState
		{
			get { return (RecordState)RecordStateId; }
			set { RecordStateId = (int)value; }
		}

		#endregion

        /// <summary>
        /// Returns an empty string until LoadAssessments has run. Otherwise the count is the first
        /// format argument, and AssessmentCountMultiple is the second for any count above zero: 3
        /// assessments pass (3, AssessmentCountMultiple), while 0 passes (0, "").
        /// </summary>
        [Ignore]
        public string AssessmentCount
        {
            get
            {
                if(Assessments == null)
                {
                    return string.Empty;
                }

                return string.Format(AppResources.AssessmentCount,
                                     Assessments.Count,
                                     Assessments.Count > 0 ? AppResources.AssessmentCountMultiple : string.Empty);
            }
        }

        [Ignore]
        public List<Assessment> Assessments { get; private set; }

        [Ignore]
        public AssetType AssetType { get; private set; }
        
		public Asset ()
		{
		}

        /// <summary>
        /// Requests only Clean, Dirty and New records, so assessments in any other record state are
        /// left out. The result replaces Assessments and therefore changes AssessmentCount.
        /// </summary>
        public List<Assessment> LoadAssessments()
        {
            var service = Mvx.Resolve<IAssessmentService>();
            Assessments = service.GetAllAssessmentsForAssetAndRecordStates(this.Guid, new[] {
                                                                            RecordState.Clean,
                                                                            RecordState.Dirty,
                                                                            RecordState.New });

            return Assessments;
        }

        /// <summary>
        /// Overwrites AssetType on each call with the service lookup by AssetTypeId.
        /// </summary>
        public AssetType LoadAssetType()
        {
            var service = Mvx.Resolve<IAssetTypeService>();
            AssetType = service.GetOneById(AssetTypeId);

            return AssetType;
        }
    }
}
