/*
 * Asset type row with a name and two threshold columns, plus an unstored AssessmentTypes list. The
 * Add methods append without sorting and create the list on first use. The Load overloads replace
 * the list with service results filtered to a positive QuestionTypeId.
 */
using SQLite;
using System.Collections.Generic;
using System.Linq;
using Cirrious.CrossCore;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models
{
    /// <summary>
    /// The type of asset - the category of asset (eg building, floor, room, item, etc)
    /// </summary>
    public class AssetType
    {
		[PrimaryKey]
		public int Id { get; set; }

		[MaxLength(100)]
		public string Name { get; set; }

		public int LowerThreshold { get; set; }

		public int UpperThreshod { get; set; }

        [Ignore]
        public List<AssessmentType> AssessmentTypes { get; private set; }

        public AssetType()
        {
        }

        /// <summary>
        /// Keeps insertion order, unlike the child and column adders on AssessmentType, which
        /// re-sort.
        /// </summary>
        public AssetType AddAssessmentType(AssessmentType assessmentType)
        {
            AssessmentTypes = AssessmentTypes ?? new List<AssessmentType>();
            AssessmentTypes.Add(assessmentType);

            return this;
        }

        public AssetType AddAssessmentTypes(IEnumerable<AssessmentType> assessmentTypes)
        {
            AssessmentTypes = AssessmentTypes ?? new List<AssessmentType>();
            AssessmentTypes.AddRange(assessmentTypes);

            return this;
        }

        /// <summary>
        /// Drops items whose QuestionTypeId is zero or below, and discards any entries added
        /// earlier.
        /// </summary>
        public List<AssessmentType> LoadAssessmentTypes()
        {
            var service = Mvx.Resolve<IAssessmentTypeService>();
            AssessmentTypes = service.GetAllForAssetTypeId(Id)
                                     .Where(at => at.QuestionTypeId > 0)
                                     .ToList();

            return AssessmentTypes;
        }

		/// <summary>
		/// Applies the same filter, narrowed to one module: moduleId 2 keeps only entries with
		/// ModuleId 2 and a QuestionTypeId above 0.
		/// </summary>
		public List<AssessmentType> LoadAssessmentTypes(int moduleId)
		{
			var service = Mvx.Resolve<IAssessmentTypeService>();
			AssessmentTypes = service.GetAllForAssetTypeId(Id)
									 .Where(at => at.QuestionTypeId > 0 && at.ModuleId == moduleId)
									 .ToList();

			return AssessmentTypes;
		}
    }
}
