/*
 * SQLite row for one named response of a survey data type, unique by Id, indexed by
 * SurveyDataTypeId, with an Order column for sorting.
 */
using SQLite;
using System;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models
{
    public class SurveyDataTypeResponse
    {
        public SurveyDataTypeResponse() { }

        [Unique]
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        [Indexed]
        public int SurveyDataTypeId { get; set; }
        public int Order { get; set; }
        public DateTime LastUpdated { get; set; }
    }
}
