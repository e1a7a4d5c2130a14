// Replacement for ServiceStack 3's service attributes (ServiceStack.ServiceHost), not served by NuGet.
namespace ServiceStack.ServiceHost
{
    /// <summary>Marks a request DTO with the response type it returns.</summary>
    public interface IReturn<T>
    {
    }
}
