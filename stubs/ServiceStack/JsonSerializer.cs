// Replacement for ServiceStack.Text's JsonSerializer, not served by NuGet in the v3 namespace.
namespace ServiceStack.Text
{
    public static class JsonSerializer
    {
        public static string SerializeToString<T>(T value)
        {
            return System.Text.Json.JsonSerializer.Serialize(value, value == null ? typeof(T) : value.GetType(),
                ServiceStack.ServiceClient.Web.JsonServiceClient.Options);
        }
    }
}
