/*
 * Describes one assessment type: module and ParentId links, a name with its translation, display
 * order, question type id, default text, fixture type text, an active flag and update time.
 */
using System;

namespace VALMEMEX.BELNETRA.DALROREL.DTO
{
	public class AssessmentTypeDTO
	{
		public int Id { get; set; }
		public int ModuleId { get; set; }
		public int ParentId { get; set; }
		public String Name { get; set; }
		public String Translation { get; set; }
		public int Order { get; set; }
		public int QuestionTypeId { get; set; }
		public String DefaultText { get; set; }
		public String FixtureType { get; set; }
        public DateTime LastUpdated { get; set; }
        public Boolean IsActive { get; set; }
	}
}
