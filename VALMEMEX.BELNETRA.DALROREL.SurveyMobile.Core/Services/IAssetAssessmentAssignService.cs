/*
 * Declares two reads of asset-to-assessment assignments: every assignment, or those for a given
 * set of assessment Guids.
 */
using System;
using System.Collections.Generic;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services
{
    public interface IAssetAssessmentAssignService
    {
        List<AssetAssessmentAssign> GetAll();
        List<AssetAssessmentAssign> GetAllByAssessmentGuids(IEnumerable<Guid> guids);
    }
}
