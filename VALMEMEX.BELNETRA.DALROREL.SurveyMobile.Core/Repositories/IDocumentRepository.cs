/*
 * Declares the storage contract for Document records. It offers single and batch writes, a full
 * clear, and a full read. Several reads filter by survey id into gallery, assessment or failure
 * groups, and others filter by a single assessment or failure Guid. Two single-record lookups by
 * Guid are also provided.
 */
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using System;
using System.Collections.Generic;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories
{
    public interface IDocumentRepository
    {
        int AddDocument(Document Document);
        int AddDocuments(IEnumerable<Document> documents);
        int DeleteAll();
        int DeleteDocument(Document document);
        int DeleteMany(IEnumerable<Document> documents);
        IList<Document> GetAll();
        List<Document> GetAllByRecordStates(IEnumerable<RecordState> recordStates);
        IList<Document> GetAllGalleryDocumentsBySurveyId(int surveyId);
        /// <summary>
        /// This and GetAllAssessmentDocumentsBySurveyId both take a survey id and differ in name
        /// and return type; the contract does not define how their results differ.
        /// </summary>
        IList<Document> GetOnlyAssessmentDocumentsBySurveyId(int surveyId);
        IList<Document> GetOnlyFailureDocumentsBySurveyId(int surveyId);
        List<Document> GetAllDocumentsByAssessmentId(Guid assessmentGuid);
        List<Document> GetAllAssessmentDocumentsBySurveyId(int surveyId);
        /// <summary>
        /// Failures are addressed by Guid here, as are assessments above, while surveys use int
        /// ids.
        /// </summary>
        List<Document> GetAllDocumentsByFailureId(Guid failureGuid);
        List<Document> GetAllFailureDocumentsBySurveyId(int surveyId);
        Document GetByGuid(Guid guid);
        Document FindByGuid(Guid guid);
        int UpdateMany(IEnumerable<Document> documents);
        int UpdateOne(Document Document);
    }
}
