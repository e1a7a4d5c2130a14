/*
 * Holds one location in a tree: a Guid with an optional integer id, ParentGuid and SiteGuid links,
 * a name, type and order, UPRN text, a Locked flag, a survey id and update stamps.
 */
using System;

namespace VALMEMEX.BELNETRA.DALROREL.DTO
{
	public class LocationDTO
	{
		public Guid Guid { get; set; }
		public int? LocationId { get; set; }
		public Guid ParentGuid { get; set; }
		public Guid SiteGuid { get; set; }
		public String Name { get; set; }
		public int LocationTypeId { get; set; }
		public int Order { get; set; }
		public int LastUpdatedUserId { get; set; }
		public DateTime LastUpdated { get; set; }
		public String UPRN { get; set; }
        public Boolean Locked { get; set; }
        public int SurveyId { get; set; }
	}
}
