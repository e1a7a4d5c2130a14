/*
 * Declares the storage contract for survey gallery document assignment records. It covers single
 * and batch add, update and delete, a full wipe, and lookups by survey id, by Guid and by a set of
 * record states. Every write returns an int, and the interface leaves the meaning of that int to
 * the implementation.
 */
using System;
using System.Collections.Generic;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories
{
    public interface ISurveyGalleryDocumentAssignRepository
    {
        int Add(SurveyGalleryDocumentAssign assign);
        int AddMany(IEnumerable<SurveyGalleryDocumentAssign> assigns);
        int Delete(SurveyGalleryDocumentAssign assign);
        int DeleteAll();
        int DeleteMany(IEnumerable<SurveyGalleryDocumentAssign> assigns);
        IList<SurveyGalleryDocumentAssign> GetAll();
        /// <summary>
        /// Unlike the other collection lookups here, this one returns the concrete List rather than
        /// IList.
        /// </summary>
        List<SurveyGalleryDocumentAssign> GetAllByRecordStates(IEnumerable<RecordState> recordStates);
        IList<SurveyGalleryDocumentAssign> GetAllBySurveyId(int surveyId);
        SurveyGalleryDocumentAssign GetByGuid(Guid guid);
        int Update(SurveyGalleryDocumentAssign assign);
        int UpdateMany(IEnumerable<SurveyGalleryDocumentAssign> assigns);
    }
}
