using System;
using SQLite;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models
{
    /// <summary>
    /// Assessment table data - the table data itself for a given cell. Cleared out after assessment has been saved/synced to dalrorel
    /// </summary>
    public class AssessmentTableData
    {
		/// <summary>
		/// Each row is one cell, located by RowNo and ColumnNo, and ColumnHeaderId points at its
		/// column.
		/// </summary>
		[PrimaryKey, MaxLength(36)]
		public Guid Guid { get; set; }

		public int? AssessmentTableDataId { get; set; }

		[Indexed]
		public Guid AssessmentGuid { get; set; }

		public int AssessmentTypeId { get; set; }

		[Indexed]
		public int ColumnHeaderId { get; set; }

		public int ColumnNo { get; set; }

		public int RowNo { get; set; }

		[MaxLength(200)]
		public string Data { get; set; }

		public Guid AssetGuid { get; set; }

		public DateTime LastUpdated { get; set; }

		public int LastUpdatedByUserId { get; set; }


		/// <summary>
		/// RecordState is kept on every cell so that each cell can be synced or removed on its own.
		/// </summary>
		public int RecordStateId { get; set; }

		[Ignore]
		public RecordState RecordState
		{
			get { return (RecordState)RecordStateId; }
			set { RecordStateId = (int)value; }
		}
    }
}
