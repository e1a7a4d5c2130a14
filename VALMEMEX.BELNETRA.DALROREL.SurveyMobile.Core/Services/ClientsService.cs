/*
 * Asks the server for the clients that have surveys for the current user and publishes the result
 * as a GotClientsMessage. The success and failure callbacks are public and are passed to
 * PostAsync. Like the other services, a first unauthorised failure triggers a synchronous sign-in
 * and one retry, with _errorCount guarding against repeats. Each failure message carries an empty
 * client list rather than null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using Cirrious.MvvmCross.Plugins.Messenger;
using VALMEMEX.BELNETRA.DALROREL.DTO;
using VALMEMEX.BELNETRA.DALROREL.DTO.Requests;
using VALMEMEX.BELNETRA.DALROREL.DTO.Responses;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Helpers;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages;
using ServiceStack.ServiceClient.Web;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services
{
    public class ClientsService : IClientsService
    {
        #region Fields

        private IMvxMessenger _messenger;
        private IServiceStackAuthenticationService _authService;
        /// <summary>
        /// 0 until a retry is made for the current request, then 1; it is reset to 0 after any
        /// message is published.
        /// </summary>
        private int _errorCount;

        #endregion

        #region Ctor

        public ClientsService(IMvxMessenger messenger, IServiceStackAuthenticationService authService)
        {
            _messenger = messenger;
            _authService = authService;
        }

        #endregion


        #region Interface Implementation

        public void GetClientsWithSurveysForAssessorFromCentralDb()
        {
            try
            {
                // The request sends both the mapped device and the current user's id.
                App.ServiceClient.PostAsync(
                    new GetClientsForAssessorRequest()
                    {
                        Device = Mapper.Map<DeviceDTO>(App.Device),
                        UserId = App.CurrentUser.Id
                    },
                    OnGotClientsSuccess,
                    OnGotClientsFailure);
            }
            catch (Exception ex)
            {
                var message = new GotClientsMessage(this)
                {
                    Message = ex.Message,
                    Success = false,
                    Clients = new List<ClientDTO>(0)
                };
                _messenger.Publish(message);
            }
        }


        public void OnGotClientsFailure(GetClientsForAssessorResponse response, Exception ex)
        {
            // Only the first failure of a request can retry, and only when it is unauthorised; a
            // failure on the retry skips this block because the count is already 1.
            if (_errorCount == 0)
            {
                _errorCount++;
                if (ServiceStackAuthHelper.IsUnauthorised(ex))
                {
                    _authService.AuthenticateSync(App.CurrentUser.UserName, App.CurrentUser.Password);
                    GetClientsWithSurveysForAssessorFromCentralDb();
                    return;
                }
            }

            var message = new GotClientsMessage(this)
            {
                Message = ((response == null ? string.Empty : response.Message) + " " + (ex == null ? string.Empty : ex.Message)),
                Success = false,
                Clients = new List<ClientDTO>(0)
            };
            _messenger.Publish(message);
            _errorCount = 0;
        }

        public void OnGotClientsSuccess(GetClientsForAssessorResponse response)
        {
            // The server's own Success flag is passed through, so a reply that arrives here may
            // still report failure.
            var message = new GotClientsMessage(this)
            {
                Message = response.Message,
                Success = response.Success,
                Clients = response.Clients.ToList()
            };
            _messenger.Publish(message);
            _errorCount = 0;
        }

        #endregion
    }
}
