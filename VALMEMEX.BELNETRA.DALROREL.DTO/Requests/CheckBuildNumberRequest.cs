/*
 * Sends an app build number to be checked; the reply holds only a success flag and a message.
 */
using ServiceStack.ServiceHost;
using VALMEMEX.BELNETRA.DALROREL.DTO.Responses;

namespace VALMEMEX.BELNETRA.DALROREL.DTO.Requests
{
    public class CheckBuildNumberRequest : IReturn<CheckBuildNumberResponse>
    {
        public int BuildNumber { get; set; }
    }
}
