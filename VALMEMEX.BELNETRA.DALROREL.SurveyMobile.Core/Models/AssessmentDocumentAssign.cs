/*
 * SQLite row tying a document guid to an assessment or a failure; both links are nullable and
 * indexed, and the row records who last updated it and when.
 */
using System;
using SQLite;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Resx;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;
using Cirrious.CrossCore;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models
{
    public class AssessmentDocumentAssign
    {
        public AssessmentDocumentAssign()
        {
        }

        [PrimaryKey]
        public Guid Guid { get; set; }
        [Indexed]
        public Guid? AssessmentGuid { get; set; }
        [Indexed]
        public Guid? FailureGuid { get; set; }
        public Guid DocumentGuid { get; set; }
        public int LastUpdatedByUserId { get; set; }
        public DateTime LastUpdated { get; set; }
        public int RecordStateId { get; set; }
        /// <summary>
        /// Typed view over RecordStateId; [Ignore] keeps it out of the table, so only the integer
        /// column is stored and the enum is cast both ways.
        /// </summary>
        [Ignore]
        public RecordState RecordState
        {
            get
            {
                return (RecordState)RecordStateId;
            }
            set
            {
                RecordStateId = (int)value;
            }
        }
    }
}
