/*
 * Defines an assessment type, stored in SQLite with parent and module ids, plus three in-memory
 * lists that SQLite ignores. Children and Columns are re-sorted by Order whenever entries are
 * added, one at a time or in bulk. LoadChildren and LoadColumns instead replace those lists
 * wholesale with results from resolved services. CompareTo also orders by Order alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;
using Cirrious.CrossCore;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models
{
    /// <summary>
    /// The type of assessment - this defines how to assess an asset
    /// </summary>
    public class AssessmentType : IComparable<AssessmentType>
    {
        [PrimaryKey]
        public int Id { get; set; }

		[Indexed]
		public int ModuleId { get; set; }

        /// <summary>
        /// The id of the parent type
        /// </summary>
		[Indexed]
		public int ParentId { get; set; }

        [MaxLength(500)]
        public string Name { get; set; }

        public string Translation { get; set; }

        public int Order { get; set; }

        public int QuestionTypeId { get; set; }

        /// <summary>
        /// Read-only cast of the stored QuestionTypeId; with no setter, changes must go through
        /// QuestionTypeId.
        /// </summary>
        [Ignore]
        public QuestionType QuestionType
        {
            get
            {
                return (QuestionType)QuestionTypeId;
            }
        }

        [MaxLength(2500)]
        public string DefaultText { get; set; }

        public DateTime LastUpdated { get; set; }

        [MaxLength(500)]
        public string FixtureType { get; set; }

        [Ignore]
        public List<AssetType> AssetTypes { get; private set; }
        
        [Ignore]
        public List<AssessmentType> Children { get; private set; }

        [Ignore]
        public List<AssessmentTableColumn> Columns { get; private set; }

		public AssessmentType()
		{
		}

        /// <summary>
        /// The list starts null and is created on the first add. OrderBy is stable, so equal Order
        /// values keep their insertion order: with Orders 2 and 1 present, adding another 1 gives 1
        /// (old), 1 (new), 2. The sorted copy replaces Children, so a reference taken earlier does
        /// not see later additions.
        /// </summary>
        public AssessmentType AddChild(AssessmentType child)
        {
            Children = Children ?? new List<AssessmentType>();
            Children.Add(child);

            // reorder and reset
            Children = Children.OrderBy(at => at.Order).ToList();

            return this;
        }

        public AssessmentType AddColumn(AssessmentTableColumn column)
        {
            Columns = Columns ?? new List<AssessmentTableColumn>();
            Columns.Add(column);

            // reorder and reset
            Columns = Columns.OrderBy(at => at.Order).ToList();

            return this;
        }

        public AssessmentType AddColumns(IEnumerable<AssessmentTableColumn> columns)
        {
            Columns = Columns ?? new List<AssessmentTableColumn>();
            Columns.AddRange(columns);

            // reorder and reset
            Columns = Columns.OrderBy(at => at.Order).ToList();

            return this;
        }

		/// <summary>
		/// Replaces Children with the service result for this Id, dropping anything added by
		/// AddChild, and applies no sort of its own.
		/// </summary>
		public List<AssessmentType> LoadChildren ()
		{
			var service = Mvx.Resolve<IAssessmentTypeService>();
			Children = service.GetAllByParentId (Id);

			return Children;
		}

        public List<AssessmentTableColumn> LoadColumns()
        {
            var service = Mvx.Resolve<IAssessmentTableColumnsService>();
            Columns = service.GetAllForAssessmentTypeIds(new int[] { Id });

            return Columns;
        }

        #region IComparable

        /// <summary>
        /// Compares only Order and dereferences other, so it expects a non-null argument.
        /// </summary>
        public int CompareTo(AssessmentType other)
        {
            return this.Order.CompareTo(other.Order);
        }

        #endregion
    }
}
