/*
 * Declares asset type lookups by id and by module, and assessment type to asset type assignments
 * per module. It also declares a void fetch for a set of module ids, next to success and failure
 * handlers that take an AssetTypeResponse, the failure handler also taking an Exception.
 */
using System;
using System.Collections.Generic;
using VALMEMEX.BELNETRA.DALROREL.DTO.Responses;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services
{
    public interface IAssetTypeService
    {
        List<AssetType> GetAll();
        List<AssetType> GetAllForModuleId(int moduleId);
        AssetType GetOneById(int id);
        /// <summary>
        /// Named arguments must use the parameter name moduledIds exactly as spelled.
        /// </summary>
        void GetAssetTypesAndAssignsForModules(IEnumerable<int> moduledIds);
        void OnGotAssetTypeFailure(AssetTypeResponse response, Exception ex);
        void OnGotAssetTypeSuccess(AssetTypeResponse response);
        List<AssessmentTypeAssetTypeAssign> GetAssetTypeAssignsForModule(int moduleId);
    }
}
