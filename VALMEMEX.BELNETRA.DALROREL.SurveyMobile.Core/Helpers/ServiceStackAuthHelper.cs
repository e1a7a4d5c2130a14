using System;
using ServiceStack.ServiceClient.Web;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Helpers
{
    /// <summary>
    /// Tells a service call refused for want of a signed-in session from other failures, so the
    /// caller can sign in again and retry.
    /// </summary>
    public static class ServiceStackAuthHelper
    {
        /// <summary>
        /// True when the call failed with HTTP 401 Unauthorized.
        /// </summary>
        public static bool IsUnauthorised(Exception ex)
        {
            var webServiceException = ex as WebServiceException;
            return webServiceException != null && webServiceException.StatusCode == 401;
        }
    }
}
