/*
 * Declares ServiceStack authentication with a void async call and a sync call that returns an
 * AuthResponse; on this interface the async outcome is visible only through the AuthResponse,
 * LastError and IsAuthorised properties.
 */
using System;
using ServiceStack.Common.ServiceClient.Web;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services
{
    public interface IServiceStackAuthenticationService
    {
        void AuthenticateAsync(string username, string password);
        AuthResponse AuthenticateSync(string username, string password);
        AuthResponse AuthResponse { get; }
        Exception LastError { get; }
        bool IsAuthorised { get; }
        void Clear();
    }
}
