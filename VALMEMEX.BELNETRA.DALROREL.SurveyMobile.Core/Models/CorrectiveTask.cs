/*
 * A SQLite-mapped corrective task record, keyed by Guid and indexed by the assessment and the
 * failure it belongs to. Its record state is stored as an integer column and exposed as the
 * RecordState enum through a wrapper property that is not stored.
 */
using System;
using SQLite;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models
{
    public class CorrectiveTask
    {
        [PrimaryKey, MaxLength(36)]
        public Guid Guid { get; set; }
        public int? CorrectiveId { get; set; }
        [Indexed]
        public Guid AssessmentGuid { get; set; }
        [Indexed]
        public Guid FailureGuid { get; set; }
        [MaxLength(255)]
        public string Name { get; set; }
        [MaxLength(2000)]
        public string Description { get; set; }
        public int OffsetDays { get; set; }
        public int SkillTypeId { get; set; }
        public DateTime LastUpdated { get; set; }
        public int LastUpdatedByUserId { get; set; }
        public bool First { get; set; }
        public int RecordStateId { get; set; }

        /// <summary>
        /// Reads and writes RecordStateId directly, so the enum value and the stored column cannot
        /// drift apart.
        /// </summary>
        [Ignore()]
        public RecordState RecordState
        {
            get { return (RecordState)RecordStateId; }
            set { RecordStateId = (int)value; }
        }

        public bool Synced { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
