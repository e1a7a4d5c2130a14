// Replacement for ServiceStack 3's credentials auth DTOs (ServiceStack.Common.ServiceClient.Web), not served by NuGet.
using ServiceStack.ServiceHost;

namespace ServiceStack.Common.ServiceClient.Web
{
    /// <summary>
    /// Only the credentials fields; ServiceStack's Auth also carries OAuth and digest fields.
    /// </summary>
    public class Auth : IReturn<AuthResponse>
    {
        public string provider { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public bool? RememberMe { get; set; }
    }

    public class AuthResponse
    {
        public AuthResponse()
        {
            ResponseStatus = new ResponseStatus();
        }

        public string SessionId { get; set; }
        public string UserName { get; set; }
        public ResponseStatus ResponseStatus { get; set; }
    }

    public class ResponseStatus
    {
        public string ErrorCode { get; set; }
        public string Message { get; set; }
    }
}
