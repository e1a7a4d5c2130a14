using System;
using SQLite;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models
{
    /// <summary>
    /// Location data - location specific data like location safety questions
    /// </summary>
    public class LocationData
    {
        /// <summary>
        /// The guid for local referencing
        /// </summary>
        public Guid Guid { get; set; }

		/// <summary>
		/// The key is the int LocationDataId, not the Guid, so Guid is not unique in the table.
		/// </summary>
		[PrimaryKey]
		public int LocationDataId { get; set; }

		[Indexed]
		public int LocationDataTypeId { get; set; }

		[Indexed]
		public int LocationId { get; set; }

		public string Text { get; set; }

        /// <summary>
        /// The selected value of an option item
        /// </summary>
        public int? ValueId { get; set; }

        /// <summary>
        /// Name of the data type
        /// </summary>
        public string Name { get; set; }
        
        public string Translation { get; set; }

		public int PromptTypeId { get; set; }

        /// <summary>
        /// There is no Ignore attribute here, but a property with only a getter is not mapped to a
        /// column by SQLite-net.
        /// </summary>
        public LocationDataPromptType PromptType
        {
            get
            {
                return (LocationDataPromptType)PromptTypeId;
            }
        }

        public DateTime LastUpdated { get; set; }
        
		public int LastUpdatedByUserId { get; set; }

		public int RecordStateId { get; set; }

		/// <summary>
		/// The order that the data appears in the list
		/// </summary>
		public int Order { get; set; }

		/// <summary>
		/// The module that the location data applies to
		/// </summary>
		public int ModuleId { get; set; }

		[Ignore]
		public RecordState RecordState
		{
			get { return (RecordState)RecordStateId; }
			set { RecordStateId = (int)value; }
		}
    }
}
