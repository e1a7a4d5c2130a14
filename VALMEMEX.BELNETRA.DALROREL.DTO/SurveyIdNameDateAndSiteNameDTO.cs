/*
 * Short survey summary: its id, name, assessment date and site name.
 */
using System;

namespace VALMEMEX.BELNETRA.DALROREL.DTO
{
	public class SurveyIdNameDateAndSiteNameDTO
	{
		public int Id { get; set; }
		public String Name { get; set; }
		public DateTime AssessmentDate { get; set; }
		public String SiteName { get; set; }
	}
}
