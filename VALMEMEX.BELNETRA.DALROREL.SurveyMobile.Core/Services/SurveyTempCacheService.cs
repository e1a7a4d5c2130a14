/*
 * Holds one Survey and one SurveyAndSiteViewModel in memory so they can be handed from one place
 * to another. Each setter replaces the previous value, and each getter returns null until its
 * setter has been called.
 */
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services
{
    public class SurveyTempCacheService : ISurveyTempCacheService
    {
        private Survey _survey;
        private SurveyAndSiteViewModel _surveyVM;

        public void SetCache(Survey cache)
        {
            _survey = cache;
        }

        public Survey GetCache()
        {
            return _survey;
        }

        public void SetVMCache(SurveyAndSiteViewModel cache)
        {
            _surveyVM = cache;
        }

        public SurveyAndSiteViewModel GetVMCache()
        {
            return _surveyVM;
        }
    }
}
