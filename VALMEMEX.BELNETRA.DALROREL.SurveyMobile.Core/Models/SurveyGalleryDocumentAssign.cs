/*
 * SQLite row linking a document guid to a survey id, saved and deleted through
 * ISurveyGalleryDocumentAssignService resolved from MvvmCross. Save inserts a row still in the
 * Undefined state and updates any other; Delete removes New rows outright and marks the rest
 * Deleted through Save.
 */
using System;
using SQLite;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Resx;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;
using Cirrious.CrossCore;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models
{
    public class SurveyGalleryDocumentAssign
    {
        public SurveyGalleryDocumentAssign()
        {
        }

        [PrimaryKey]
        public Guid Guid { get; set; }
        public int? Id { get; set; }
        [Indexed]
        public int SurveyId { get; set; }
        [Indexed]
        public Guid DocumentGuid { get; set; }
        public int LastUpdatedByUserId { get; set; }
        public DateTime LastUpdated { get; set; }
        public int RecordStateId { get; set; }
        [Ignore]
        public RecordState RecordState
        {
            get
            {
                return (RecordState)RecordStateId;
            }
            set
            {
                RecordStateId = (int)value;
            }
        }

        public SurveyGalleryDocumentAssign Save()
        {
            var svc = Mvx.Resolve<ISurveyGalleryDocumentAssignService>();
            LastUpdated = DateTime.Now;
            // App.CurrentUser must be set, or reading its Id throws.
            LastUpdatedByUserId = App.CurrentUser.Id;
            // Only Undefined counts as unsaved here, unlike Location.Save, which also treats Draft
            // as unsaved; an unset Guid is given a fresh one before the insert.
            if (RecordState == RecordState.Undefined)
            {
                //insert: generate a new guid
                if (Guid == new Guid())
                    Guid = Guid.NewGuid();

                RecordState = RecordState.New;

                svc.AddOne(this);
            }
            else
            {
                // Clean becomes Dirty and any other state is kept, so a row marked Deleted stays
                // Deleted while its update is written.
                RecordState = this.RecordState == RecordState.Clean ? RecordState.Dirty : this.RecordState;
                svc.UpdateOne(this);
            }
            return this;
        }

        public void Delete()
        {
            ISurveyGalleryDocumentAssignService svc = Mvx.Resolve<ISurveyGalleryDocumentAssignService>();

            // A New row is removed outright; any other row is set to Deleted and goes through
            // Save, which stamps the user and time and updates it.
            if (RecordState == RecordState.New)
            {
                svc.DeleteOne(this);
            }
            else
            {
                RecordState = RecordState.Deleted;
                Save();
            }
        }
    }
}
