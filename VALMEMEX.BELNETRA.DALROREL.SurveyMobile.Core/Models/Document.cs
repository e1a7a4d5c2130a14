using System;
using SQLite;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;
using Cirrious.CrossCore;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models
{
    /// <summary>
    /// Document - to be attached to asset
    /// </summary>
    public class Document
    {
        /// <summary>
        /// Guid for local reference
        /// </summary>
		[PrimaryKey, MaxLength(36)]
		public Guid Guid { get; set; }

        /// <summary>
        /// Id from DALROREL
        /// </summary>
		public int? Id { get; set; }
		
		[MaxLength(150)]
		public string Name { get; set; }

		[MaxLength(250)]
		public string FileName { get; set; }

		[MaxLength(1000)]
		public string FilePath { get; set; }

		[MaxLength(10)]
		public string FileExtension { get; set; }

		[MaxLength(500)]
		public string Description { get; set; }

		[Indexed]
		public int ClientId { get; set; }

        /// <summary>
        /// Raw file data
        /// </summary>
        [Ignore]
        public byte[] DocumentData { get; set; }

		public int LastUpdatedByUserId { get; set; }

		public DateTime LastUpdated { get; set; }

        #region  [ RecordState ]
        public int RecordStateId { get; set; }

		[Ignore]
		public RecordState RecordState
		{
			get { return (RecordState)RecordStateId; }
			set { RecordStateId = (int)value; }
		}

		#endregion


        /// <summary>
        /// Saves or updates the document in the database
        /// </summary>
        public Document Save()
        {
            // Every save stamps the time and user, and App.CurrentUser must be set before this
            // runs.
            var service = Mvx.Resolve<IDocumentService>();

            LastUpdated = DateTime.Now;
            LastUpdatedByUserId = App.CurrentUser.Id;

            // None means the record has never been stored. It gets a Guid if it lacks one and is
            // inserted as New.
            if (this.RecordState == RecordState.None)
            {
                if (Guid == Guid.Empty)
                {
                    Guid = Guid.NewGuid();
                }

                this.RecordState = RecordState.New;

                service.Add(this);
            }
            else
            {
				// Only Clean becomes Dirty. New stays New so that sync still inserts it, and
				// Deleted stays Deleted.
				this.RecordState = this.RecordState == RecordState.Clean ? RecordState.Dirty : this.RecordState;
				service.UpdateOne(this);
            }

            return this;
        }

        /// <summary>
        /// A New record has never reached the server, so it is removed outright. Any other record
        /// is kept and flagged Deleted for sync.
        /// </summary>
        public void Delete()
        {
            var service = Mvx.Resolve<IDocumentService>();

            // if this is a new record, then just delete it. otherwise, flag it for delete. the sync will delete it on the server
            // side as well and then remove the flag
            if (this.RecordState == RecordState.New)
            {
                service.DeleteOne(this);
            }
            else
            {
                this.RecordState = RecordState.Deleted;
                Save();
            }
        }
    }
}
