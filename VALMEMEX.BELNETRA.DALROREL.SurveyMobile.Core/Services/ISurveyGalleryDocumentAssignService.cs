/*
 * Declares the service over survey gallery document assignments, with add, update and delete like
 * the repository, but with SaveNewOrExisting added and without the Guid, record-state and
 * delete-all operations.
 */
using System.Collections.Generic;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services
{
    public interface ISurveyGalleryDocumentAssignService
    {
        int AddMany(IEnumerable<SurveyGalleryDocumentAssign> assigns);
        int AddOne(SurveyGalleryDocumentAssign assign);
        int DeleteMany(IEnumerable<SurveyGalleryDocumentAssign> assigns);
        int DeleteOne(SurveyGalleryDocumentAssign assign);
        List<SurveyGalleryDocumentAssign> GetAll();
        List<SurveyGalleryDocumentAssign> GetAllBySurveyId(int surveyId);
        int UpdateMany(IEnumerable<SurveyGalleryDocumentAssign> assigns);
        int UpdateOne(SurveyGalleryDocumentAssign assign);

        /// <summary>
        /// A single save for an assignment whether or not it already exists, returning an int.
        /// </summary>
        int SaveNewOrExisting(SurveyGalleryDocumentAssign assign);
    }
}
