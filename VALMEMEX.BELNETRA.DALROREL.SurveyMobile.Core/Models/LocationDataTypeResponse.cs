using System;
using SQLite;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models
{
    /// <summary>
    /// Location data type response---the options of the answer selection
    /// </summary>
    public class LocationDataTypeResponse
    {
        /// <summary>
        /// Id from DALROREL
        /// </summary>
        [Unique]
        public int Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        [Indexed]
        public int LocationDataTypeId { get; set; }

        public int Order { get; set; }

        public DateTime LastUpdated { get; set; }
    }
}
