/*
 * Declares the document service contract. It covers add, update, and single and batch delete, and
 * lookups by survey with gallery, assessment-only and failure-only variants, by assessment or
 * failure Guid, and by document Guid. It also covers creation from a file path and client id, plus
 * a download with completion and error handlers.
 */
using System.Collections.Generic;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.DTO.Responses;
using System;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services
{
    public interface IDocumentService
    {
        int Add(Document document);
        int DeleteOne(Document document);
        int DeleteMany(IEnumerable<Document> documents);
        List<Document> GetAll();
        List<Document> GetAllForSurveyGallery(int surveyId);
        List<Document> GetOnlyAssessmentDocumentsBySurveyId(int surveyId);
        List<Document> GetOnlyFailuresDocumentsBySurveyId(int surveyId);
        List<Document> GetAllBySurveyId(int surveyId);

        List<Document> GetAllDocumentsByAssessmentId(Guid assessmentGuid);
        List<Document> GetAllDocumentsByFailureId(Guid failureGuid);

        Document GetOneByGuid(Guid guid);
        /// <summary>
        /// The Find lookups here and on the other services stand next to the plain lookups, so the
        /// two kinds are not interchangeable.
        /// </summary>
        Document FindByGuid(Guid guid);

        int UpdateOne(Document document);
        
        Document CreateNewDocument(string filePath, string description, string name, int clientID);
        /// <summary>
        /// A single write entry point for documents whether or not they already exist, separate
        /// from Add and UpdateOne.
        /// </summary>
        int SaveNewOrExisting(Document document);

        /// <summary>
        /// Returns void, so on this interface the outcome is reachable only through
        /// DownloadDocumentComplete and DownloadDocumentError, which take a DocumentResponse.
        /// </summary>
        void DownloadDocumentByGuid(Guid guid);
        void DownloadDocumentComplete(DocumentResponse response);
        void DownloadDocumentError(DocumentResponse response, Exception ex);
    }
}
