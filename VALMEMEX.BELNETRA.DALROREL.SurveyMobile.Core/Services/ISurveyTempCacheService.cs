/*
 * Declares a cache holding one Survey and one SurveyAndSiteViewModel, each with its own getter and
 * setter pair.
 */
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services
{
    public interface ISurveyTempCacheService
    {
        Survey GetCache();

        void SetCache(Survey cache);

        SurveyAndSiteViewModel GetVMCache();

        void SetVMCache(SurveyAndSiteViewModel cache);
    }
}
