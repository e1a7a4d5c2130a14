/*
 * Declares the storage contract for LocationDataTypeResponse records. It offers a full read, batch
 * add and update, a full clear, and the latest last-update timestamp among stored responses.
 */
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using System;
using System.Collections.Generic;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories
{
    public interface ILocationDataTypeResponseRepository
    {
        DateTime GetLocationDataTypeResponseMaxLastUpdate();

        IList<LocationDataTypeResponse> GetAll();

        int AddMany(IEnumerable<LocationDataTypeResponse> locationDataTypeResponses);

        int UpdateMany(IEnumerable<LocationDataTypeResponse> locationDataTypeResponses);

        int DeleteAll();
    }
}
