/*
 * Registers this device with the server and checks its build number, each as an asynchronous post
 * whose outcome is published as a message. Unlike the other services, there is no sign-in or retry
 * here. Exceptions thrown while sending are passed to the same error handler as failed calls, with
 * a null response. A registration always reports a device id, which is -1 when the server gave
 * none or the call failed.
 */
using System;
using Cirrious.MvvmCross.Plugins.Messenger;
using VALMEMEX.BELNETRA.DALROREL.DTO;
using VALMEMEX.BELNETRA.DALROREL.DTO.Requests;
using VALMEMEX.BELNETRA.DALROREL.DTO.Responses;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages;
using ServiceStack.ServiceClient.Web;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services
{
    public class DeviceService : IDeviceService
    {
        private IMvxMessenger _messenger;

        public DeviceService(IMvxMessenger messenger)
        {
            _messenger = messenger;
        }

        public void RegisterDevice()
        {
            try
            {
                // The device DTO is built field by field from App.Device rather than mapped, and
                // PDAAppId is set to the fixed value 4.
                App.ServiceClient.PostAsync(
                    new RegisterDeviceRequest()
                    {
                        Device = new DeviceDTO()
                        {
                            DeviceName = App.Device.DeviceName,
                            UniqueDeviceID = App.Device.UniqueDeviceID,
                            BuildNumber = App.Device.BuildNumber,
                            PDAAppId = 4
                        }
                    },
                    RegisterDeviceComplete,
                    RegisterDeviceError);
            }
            catch (Exception ex)
            {
                // Null response is fine here because the error handler reads only the exception.
                RegisterDeviceError(null, ex);
            }
        }

        public void RegisterDeviceComplete(RegisterDeviceResponse response)
        {
            var message = new DeviceRegisteredMessage(this)
            {
                Message = response.Message,
                Success = response.Success,
                DeviceId = response.Device.Id ?? -1,
                IsAllowed = response.Device.IsAllowed
            };
            _messenger.Publish(message);
        }

        protected void RegisterDeviceError(RegisterDeviceResponse response, Exception ex)
        {
            // IsAllowed is not set on failure, and the text comes only from the exception.
            var message = new DeviceRegisteredMessage(this)
            {
                Message = ex.Message,
                Success = false,
                DeviceId = -1,

            };
            _messenger.Publish(message);
        }

        public void CheckBuildNumber()
        {
            try
            {
                App.ServiceClient.PostAsync(
                    new CheckBuildNumberRequest()
                    {
                        BuildNumber = App.Device.BuildNumber
                    },
                    CheckBuildNumberComplete,
                    CheckBuildNumberError);
            }
            catch (Exception ex)
            {
                // Routed through the async error handler so subscribers see one kind of failure
                // message.
                CheckBuildNumberError(null, ex);
            }
        }

        private void CheckBuildNumberError(CheckBuildNumberResponse obj, Exception ex)
        {
            var message = new BuildNumberVerifiedMessage(this)
            {
                Message = ex.Message,
                Success = false
            };
            _messenger.Publish(message);
        }

        private void CheckBuildNumberComplete(CheckBuildNumberResponse obj)
        {
            // Success comes from the server's reply, not from the call having completed.
            var message = new BuildNumberVerifiedMessage(this)
            {
                Success = obj.Success,
                Message = obj.Message
            };
            _messenger.Publish(message);
        }
    }
}
