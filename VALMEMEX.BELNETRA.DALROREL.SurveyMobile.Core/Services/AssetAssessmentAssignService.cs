/*
 * Gives read access to asset-to-assessment assignment links: GetAll copies every row from the
 * repository into a new list, and GetAllByAssessmentGuids returns the repository's list for the
 * given assessment guids without copying.
 */
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services
{
    public class AssetAssessmentAssignService : IAssetAssessmentAssignService
    {
        private IAssetAssessmentAssignRepository _repo;

        public AssetAssessmentAssignService(IAssetAssessmentAssignRepository repo)
        {
            _repo = repo;
        }

        public List<AssetAssessmentAssign> GetAll()
        {
            return _repo.GetAll().ToList();
        }

        public List<AssetAssessmentAssign> GetAllByAssessmentGuids(IEnumerable<Guid> guids)
        {
            return _repo.GetAllByAssessmentGuids(guids);
        }
    }
}
