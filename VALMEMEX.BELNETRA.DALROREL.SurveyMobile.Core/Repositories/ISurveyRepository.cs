/*
 * Declares the survey storage contract: lookups by id and by assessor, deletion of one survey, of
 * a survey's data by id or of everything, saving a downloaded SurveyAllData bundle, and a clash
 * check of surveys against locations.
 */
using System.Collections.Generic;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories
{
    public interface ISurveyRepository
    {
        int DeleteAll();
        int DeleteSurvey(Survey survey);
        void DeleteSurveyData(int surveyId);
        Survey GetById(int id);
        Survey FindById(int id);
        IList<Survey> GetAll();
        IList<Survey> GetAllByAssessorId(int assessorId);
        bool CheckForClashingLocations(IEnumerable<Survey> surveys, IEnumerable<Location> locations);
        void SaveDownloadedSurveys(SurveyAllData surveyData);
        int UpdateOne(Survey survey);
        /// <summary>
        /// Has the same name and signature as the reset method on the connection manager.
        /// </summary>
        void ResetConnection();
    }
}
