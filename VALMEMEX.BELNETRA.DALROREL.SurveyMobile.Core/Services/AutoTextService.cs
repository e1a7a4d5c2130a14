/*
 * Keeps a local store of auto-text entries and refreshes it from the server. The two lookups read
 * straight from the repository. RefreshAutoText posts a request carrying the mapped device, and
 * the outcome arrives in one of two callbacks, each of which publishes an AutoTextRefreshMessage.
 * A successful reply replaces every local entry with the server's list. On a first failure that
 * the helper judges unauthorised, the service signs in again with the current user's stored
 * credentials and retries once; _errorCount, shared by the callbacks, limits this to one retry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using Cirrious.MvvmCross.Plugins.Messenger;
using VALMEMEX.BELNETRA.DALROREL.DTO.Requests;
using VALMEMEX.BELNETRA.DALROREL.DTO.Responses;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Helpers;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages;
using ServiceStack.ServiceClient.Web;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services
{
    public class AutoTextService : IAutoTextService
    {
        private IAutoTextRepository _repo;
        private IServiceStackAuthenticationService _authService;
        private IMvxMessenger _messenger;
        /// <summary>
        /// Zero means no retry has been tried for the current refresh; it becomes 1 before the
        /// retry and goes back to 0 once a result message is published.
        /// </summary>
        private int _errorCount;

        #region Ctors

        public AutoTextService(IAutoTextRepository repo, IServiceStackAuthenticationService authService, IMvxMessenger messenger)
        {
            _repo = repo;
            _messenger = messenger;
            _authService = authService;
        }

        #endregion

        #region IAutoTextService Implementation

        public List<AutoText> GetAllByAssessmentTableColumnIds(IEnumerable<int> ids)
        {
            // ToList makes the repository query run now rather than when the caller enumerates it.
            return _repo.GetAllByAssessmentTableColumnIds(ids).ToList();
        }

        public List<AutoText> GetAllByAssessmentTypeIds(IEnumerable<int> ids)
        {
            return _repo.GetAllByAssessmentTypeIds(ids).ToList();
        }

        public void RefreshAutoText()
        {
            try
            {
                // Only exceptions thrown while building or sending the request land in the catch
                // below; failures of the call itself come back through OnGotAutoTextFailure.
                App.ServiceClient.PostAsync(
                    new AutoTextRequest()
                    {
                        Device = Mapper.Map<DTO.DeviceDTO>(App.Device)
                    },
                    OnGotAutoTextSuccess,
                    OnGotAutoTextFailure);
            }
            catch (Exception ex)
            {
                var message = new AutoTextRefreshMessage(this)
                {
                    Message = ex.Message,
                    Success = false
                };
                _messenger.Publish(message);
            }
        }

        #endregion

        #region Private Methods

        private void OnGotAutoTextFailure(AutoTextResponse response, Exception ex)
        {
            // Trace: the first 401 moves the count from 0 to 1, signs in and retries; if the retry
            // fails too, the count is 1, so the check is skipped and a failure is published. A
            // first failure that is not unauthorised still increments, then falls through and
            // publishes.
            if (_errorCount == 0)
            {
                _errorCount++;
                if (ServiceStackAuthHelper.IsUnauthorised(ex))
                {
                    // The sign-in is synchronous, so the retry below only starts after it returns.
                    _authService.AuthenticateSync(App.CurrentUser.UserName, App.CurrentUser.Password);
                    RefreshAutoText();
                    return;
                }
            }

            var message = new AutoTextRefreshMessage(this)
            {
                Message = (response == null ? ex.Message : response.Message),
                Success = false
            };
            _messenger.Publish(message);
            _errorCount = 0;
        }

        private void OnGotAutoTextSuccess(AutoTextResponse response)
        {
            var message = new AutoTextRefreshMessage(this);
            try
            {
                // The whole set is replaced rather than merged, so entries the server no longer
                // sends vanish locally; if either step throws, a failure carrying the exception
                // text is published instead.
                _repo.DeleteAll();
                _repo.AddMany(Mapper.Map<IEnumerable<AutoText>>(response.AutoTexts));
                message.Message = string.Empty;
                message.Success = true;
            }
            catch (Exception ex)
            {
                message.Message = ex.Message;
                message.Success = false;
            }
            _messenger.Publish(message);
            _errorCount = 0;
        }

        #endregion
    }
}
