using System;
using SQLite;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models
{
    /// <summary>
    /// Surveys done on a location by an employee
    /// </summary>
    public class LocationSurvey
    {
		/// <summary>
		/// The id of the location being surveyed
		/// </summary>
		public int LocationId { get; set; }

		/// <summary>
		/// This class has no PrimaryKey, so nothing in it stops duplicate rows.
		/// </summary>
		public int SurveyId { get; set; }

		/// <summary>
		/// The guid of the survey
		/// </summary>
		public Guid Guid { get; set; }

		public LocationSurvey()
		{
		}
    }
}
