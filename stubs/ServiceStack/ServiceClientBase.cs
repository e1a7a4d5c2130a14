// Replacement for ServiceStack 3's ServiceClientBase (ServiceStack.ServiceClient.Web), the base of JsonServiceClient
// that the app casts its client to before PostAsync.
using System;
using ServiceStack.ServiceHost;

namespace ServiceStack.ServiceClient.Web
{
    public abstract class ServiceClientBase
    {
        public abstract TResponse Post<TResponse>(IReturn<TResponse> request);

        public abstract void PostAsync<TResponse>(IReturn<TResponse> request, Action<TResponse> onSuccess, Action<TResponse, Exception> onError);
    }
}
