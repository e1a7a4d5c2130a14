/*
 * Declares the contract for LocationSurvey links between locations and surveys. Links can be added
 * one at a time, from raw ids, in batches, or for a site, and can be deleted singly, in batches or
 * all at once.
 */
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using System;
using System.Collections.Generic;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories
{
    public interface ILocationSurveyRepository
    {
        /// <summary>
        /// Builds the link from an int location id, an int survey id and the location Guid, with no
        /// LocationSurvey object needed.
        /// </summary>
        int Add(int locationId, int surveyId, Guid locationGuid);
        int Add(LocationSurvey locationSurvey);
        int AddMany(IEnumerable<LocationSurvey> locationSurveys);
        int Delete(LocationSurvey locationSurvey);
        int DeleteAll();
        int DeleteMany(IEnumerable<LocationSurvey> locationSurveys);
        /// <summary>
        /// Takes a site Guid where the other raw-id Add takes a survey id; which surveys get linked
        /// is left to the implementation.
        /// </summary>
        int AddLocationSurveysBySite(int locationId, Guid siteGuid, Guid locationGuid);
    }
}
