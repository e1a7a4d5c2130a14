/*
 * Holds one cell of an assessment table, placed by assessment Guid, column header id and the
 * ColumnNo and RowNo pair. The cell text is in Data, and an asset Guid is attached.
 */
using System;

namespace VALMEMEX.BELNETRA.DALROREL.DTO
{
	public class AssessmentTableDataDTO
	{
		public Guid Guid { get; set; }
		public int? AssessmentTableDataId { get; set; }
		public Guid AssessmentGuid { get; set; }
		public int AssessmentTypeId { get; set; }
		public int ColumnHeaderId { get; set; }
		public int ColumnNo { get; set; }
		public int RowNo { get; set; }
		public String Data { get; set; }
        public Guid AssetGuid { get; set; }
		public DateTime LastUpdated { get; set; }
		public int LastUpdatedByUserId { get; set; }
	}
}
