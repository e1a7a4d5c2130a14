/*
 * SQLite row for one assessment, keyed by Guid, whose integer ResultCode and RecordStateId columns
 * are exposed through enum-typed wrappers that SQLite ignores. Its AssessmentType is not stored:
 * it stays null until LoadAssessmentType fetches it through the resolved service and keeps it on
 * the instance.
 */
using System;
using SQLite;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;
using Cirrious.CrossCore;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models
{
    /// <summary>
    /// Assessments - repairs/jobs to be done or that have been done
    /// </summary>
    public class Assessment
    {
		[PrimaryKey, MaxLength(36)]
		public Guid Guid { get; set; }

		public int? AssessmentId { get; set; }

		[Indexed]
		public int AssessmentTypeId { get; set; }

		[Indexed]
		public Guid LocationGuid { get; set; }

		[Indexed]
		public int SurveyId { get; set; }

		public int ResultCode { get; set; }
        
		[MaxLength(200)]
		public string ResultText { get; set; }

		public int Instance { get; set; }

		public DateTime LastUpdated { get; set; }
        
		public int LastUpdatedByUserId { get; set; }

		[MaxLength(4000)]
		public string Comments { get; set; }

		public int RecordStateId { get; set; }

		public string LocationName { get; set; }

		/// <summary>
		/// Not a column. It casts the stored RecordStateId both ways, so any integer read from the
		/// table yields an enum value, whether or not that value is defined.
		/// </summary>
		[Ignore]
		public RecordState RecordState
		{
			get { return (RecordState)RecordStateId; }
			set { RecordStateId = (int)value; }
		}

		[Ignore]
		public AssessmentResultCode AssessmentResultCode
		{
			get { return (AssessmentResultCode)ResultCode; }
			set { ResultCode = (int)value; }
		}

		[Ignore]
		public AssessmentType AssessmentType { get; set; }

		public Assessment ()
		{
		}

		/// <summary>
		/// Overwrites AssessmentType on every call with whatever the service returns for
		/// AssessmentTypeId.
		/// </summary>
		public AssessmentType LoadAssessmentType()
        {
            var service = Mvx.Resolve<IAssessmentTypeService>();
            AssessmentType = service.GetOneById(AssessmentTypeId);

            return AssessmentType;
        }
    }
}
