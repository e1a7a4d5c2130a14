/*
 * Declares the storage contract for Failure records. Reads can filter by int survey id, assessment
 * Guid or record states, or look up one failure by Guid. Adding is single-record only, while
 * update and delete also come in batch forms.
 */
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using System;
using System.Collections.Generic;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories
{
    public interface IFailureRepository
    {
        int Add(Failure failure);
        int DeleteAll();
        List<Failure> GetAllBySurveyId(int surveyId);
        List<Failure> GetAllByAssessmentGuid(Guid assessmentGuid);
        List<Failure> GetAll();
        List<Failure> GetAllByRecordStates(IEnumerable<RecordState> recordStates);
        Failure GetByGuid(Guid guid);
        int UpdateMany(IEnumerable<Failure> failures);
        int DeleteMany(IEnumerable<Failure> failures);
        int Delete(Failure failure);
        int Update(Failure failure);
    }
}
