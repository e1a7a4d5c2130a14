/*
 * Signs a user in with the "credentials" provider through App.ServiceClient, either blocking or
 * through callbacks. Both paths first clear the stored response and error. The stored response and
 * last error then decide IsAuthorised. The async path reports its outcome by publishing a
 * ServiceStackAuthMessage through the messenger, and its callbacks set the stored state when they
 * run.
 */
using System;
using Cirrious.MvvmCross.Plugins.Messenger;
using ServiceStack.Common.ServiceClient.Web;
using ServiceStack.ServiceClient.Web;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services
{
    public class ServiceStackAuthenticationService : IServiceStackAuthenticationService
    {
        private AuthResponse _authResponse;

        private IMvxMessenger _messenger;
        private Exception _lastEx;

        public ServiceStackAuthenticationService(IMvxMessenger messenger)
        {
            _messenger = messenger;
        }

        public void AuthenticateAsync(string username, string password)
        {
            Clear();
            try
            {
                App.ServiceClient.PostAsync(new Auth
                    {
                        provider = "credentials",
                        UserName = username,
                        Password = password,
                        RememberMe = true
                    }, OnAuthSuccess, OnAuthFail);
            }
            catch (Exception ex)
            {
                _lastEx = ex;
            }
        }

        public AuthResponse AuthenticateSync(string username, string password)
        {
            Clear();
            try
            {
                _authResponse = App.ServiceClient.Post(new Auth
                {
                    provider = "credentials",
                    UserName = username,
                    Password = password,
                    RememberMe = true
                });
                   
                
            }
            catch (Exception ex)
            {
                _lastEx = ex;
            }
            return _authResponse;
        }

        private void OnAuthFail(AuthResponse response, Exception ex)
        {
            var unAuthorised = false;

            _authResponse = response;
            
            // When no exception is given, a placeholder error is stored instead. This keeps
            // IsAuthorised false even though a response may also have been stored.
            if (ex == null)
            {
                _lastEx = new Exception("Unable to authorise");
            } else {
                _lastEx = ex;
            }

            // Only an HTTP 401 from the web service sets UnauthorisedError. Other failures leave
            // it false.
            if (ex is WebServiceException && ((WebServiceException)ex).StatusCode == 401)
            {
                unAuthorised = true;
            }

            var message = new ServiceStackAuthMessage(this)
                {
                    Message = (response == null ? string.Empty : response.ResponseStatus.Message) + " " + (ex == null ? string.Empty : ex.Message) ,
                    Success = false,
                    UnauthorisedError = unAuthorised
                };
            _messenger.Publish(message);
        }

        private void OnAuthSuccess(AuthResponse response)
        {
            this._authResponse = response;
            // Clearing the error here means a success makes IsAuthorised true whenever the
            // response is not null.
            this._lastEx = null;
            var message = new ServiceStackAuthMessage(this)
            {
                Message = response == null ? string.Empty : response.ResponseStatus.Message,
                Success = true,
                UnauthorisedError = false
            };
            _messenger.Publish(message);
        }

        
        public Exception LastError
        {
            get { return _lastEx; }
        }

        public AuthResponse AuthResponse
        {
            get { return this._authResponse; }            
        }

        public bool IsAuthorised
        {
            get
            {
                // Both conditions must hold: no stored error and a stored response. A null success
                // response therefore still counts as not authorised.
                if (_lastEx == null && _authResponse != null)
                {
                    return true;
                }

                return false;
            }
        }

        public void Clear()
        {
            _lastEx = null;
            _authResponse = null;
        }
    }
}
