/*
 * SQLite row for one item of survey data, keyed by the integer SurveyDataId and indexed by survey
 * and data type so both lookups stay fast.
 */
using SQLite;
using System;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models
{
    public class SurveyData
    {
        public SurveyData() { }

        /// <summary>
        /// Guid is a plain column here; the primary key is SurveyDataId.
        /// </summary>
        public Guid Guid { get; set; }
        [PrimaryKey]
        public int SurveyDataId { get; set; }
        [Indexed]
        public int SurveyDataTypeId { get; set; }
        [Indexed]
        public int SurveyId { get; set; }
        public string Text { get; set; }
        public int? ValueId { get; set; }
        public string Name { get; set; }
        public string Translation { get; set; }
        public int PromptTypeId { get; set; }
        public DateTime LastUpdated { get; set; }
        public int LastUpdatedByUserId { get; set; }
        public int RecordStateId { get; set; }
        public int Order { get; set; }

        /// <summary>
        /// Read-only cast of PromptTypeId; it carries no [Ignore] attribute, unlike RecordState
        /// below, and it has no setter.
        /// </summary>
        public SurveyDataPromptType PromptType { get { return (SurveyDataPromptType)PromptTypeId; } }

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
