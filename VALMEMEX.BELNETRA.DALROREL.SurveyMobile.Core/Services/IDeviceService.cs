/*
 * Declares two parameterless void device operations: registration and a build number check.
 */
namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services
{
    public interface IDeviceService
    {
        void RegisterDevice();
        void CheckBuildNumber();
    }
}
