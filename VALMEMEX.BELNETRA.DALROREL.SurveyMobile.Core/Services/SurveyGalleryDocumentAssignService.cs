/*
 * Thin service over the gallery document assignment repository. Its add, update, delete and query
 * methods pass straight through without touching record state or audit fields. Only
 * SaveNewOrExisting stamps time and user and sets the record state before choosing between an
 * insert and an update.
 */
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services
{
    public class SurveyGalleryDocumentAssignService : ISurveyGalleryDocumentAssignService
    {
        private ISurveyGalleryDocumentAssignRepository _repo;

        public SurveyGalleryDocumentAssignService(ISurveyGalleryDocumentAssignRepository repo)
        {
            _repo = repo;
        }

        /// <summary>
        /// Bulk and single add, update and delete leave LastUpdated, user and RecordState as the
        /// caller set them, so use SaveNewOrExisting when those must be maintained.
        /// </summary>
        public int AddMany(IEnumerable<SurveyGalleryDocumentAssign> assigns)
        {
            return _repo.AddMany(assigns);
        }

        public int AddOne(SurveyGalleryDocumentAssign assign)
        {
            return _repo.Add(assign);
        }

        public int DeleteMany(IEnumerable<SurveyGalleryDocumentAssign> assigns)
        {
            return _repo.DeleteMany(assigns);
        }

        public int DeleteOne(SurveyGalleryDocumentAssign assign)
        {
            return _repo.Delete(assign);
        }

        public List<SurveyGalleryDocumentAssign> GetAll()
        {
            return _repo.GetAll().ToList();
        }

        public List<SurveyGalleryDocumentAssign> GetAllBySurveyId(int surveyId)
        {
            return _repo.GetAllBySurveyId(surveyId).ToList();
        }

        public int UpdateMany(IEnumerable<SurveyGalleryDocumentAssign> assigns)
        {
            return _repo.UpdateMany(assigns);
        }

        public int UpdateOne(SurveyGalleryDocumentAssign assign)
        {
            return _repo.Update(assign);
        }

        /// <summary>
        /// Stamps time and user on every save, then inserts records never stored (Undefined) as New
        /// and updates all others.
        /// </summary>
        public int SaveNewOrExisting(SurveyGalleryDocumentAssign assign)
        {
            // App.CurrentUser must be set before any save.
            assign.LastUpdated = DateTime.Now;
            assign.LastUpdatedByUserId = App.CurrentUser.Id;

            if (assign.RecordState == RecordState.Undefined)
            {
                if (assign.Guid == Guid.Empty)
                {
                    //give it a new guid only, if the guid is empty
                    assign.Guid = Guid.NewGuid();
                }
                // After this the record is New, so a later save of the same object takes the
                // update branch instead of inserting it again.
                assign.RecordState = RecordState.New;
                return AddOne(assign);
            }
            else
            {
                // Clean becomes Dirty, while New and Deleted are kept. A record added but not yet
                // synced therefore still reads New after later saves.
                assign.RecordState = assign.RecordState == RecordState.Clean ? RecordState.Dirty : assign.RecordState;
                return UpdateOne(assign);
            }
        }
    }
}
