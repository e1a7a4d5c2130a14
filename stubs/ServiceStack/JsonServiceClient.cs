// Replacement for the ServiceStack 3 JSON client (ServiceStack.ServiceClient.Web), not served by NuGet.
// Posts each request as JSON to {baseUrl}/json/reply/{RequestTypeName} and reads the JSON reply.
// Cookies are kept so that a credentials session lasts across requests. The environment variable
// SURVEYMOBILE_SERVICE_URL, when set, replaces the base URL given.
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using ServiceStack.ServiceHost;

namespace ServiceStack.ServiceClient.Web
{
    public class JsonServiceClient : ServiceClientBase
    {
        internal static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive = true,
            IncludeFields = true
        };

        private readonly HttpClient _http;

        public JsonServiceClient(string baseUrl)
        {
            var overridden = System.Environment.GetEnvironmentVariable("SURVEYMOBILE_SERVICE_URL");
            BaseUri = (string.IsNullOrEmpty(overridden) ? baseUrl : overridden).TrimEnd('/') + "/";
            _http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), UseCookies = true })
            {
                Timeout = TimeSpan.FromSeconds(30)
            };
        }

        public string BaseUri { get; private set; }

        public override TResponse Post<TResponse>(IReturn<TResponse> request)
        {
            return Send<TResponse>(request);
        }

        /// <summary>
        /// Sends on a worker thread; the reply goes to onSuccess, a failure to onError with the
        /// reply read from the error body when there is one.
        /// </summary>
        public override void PostAsync<TResponse>(IReturn<TResponse> request, Action<TResponse> onSuccess, Action<TResponse, Exception> onError)
        {
            Task.Run(() =>
            {
                TResponse response;
                try
                {
                    response = Send<TResponse>(request);
                }
                catch (WebServiceException ex)
                {
                    onError?.Invoke(ex.ResponseDto is TResponse dto ? dto : default(TResponse), ex);
                    return;
                }
                catch (Exception ex)
                {
                    onError?.Invoke(default(TResponse), ex);
                    return;
                }
                onSuccess?.Invoke(response);
            });
        }

        private TResponse Send<TResponse>(object request)
        {
            var url = BaseUri + "json/reply/" + request.GetType().Name;
            var body = new StringContent(JsonSerializer.Serialize(request, request.GetType(), Options), Encoding.UTF8, "application/json");
            using (var reply = _http.PostAsync(url, body).GetAwaiter().GetResult())
            {
                var text = reply.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                if (!reply.IsSuccessStatusCode)
                {
                    object dto = null;
                    string message = reply.ReasonPhrase;
                    try
                    {
                        dto = string.IsNullOrEmpty(text) ? null : JsonSerializer.Deserialize<TResponse>(text, Options);
                        using (var doc = JsonDocument.Parse(text))
                        {
                            if (doc.RootElement.TryGetProperty("ResponseStatus", out var status)
                                && status.ValueKind == JsonValueKind.Object
                                && status.TryGetProperty("Message", out var m))
                            {
                                message = m.GetString();
                            }
                        }
                    }
                    catch (JsonException)
                    {
                    }
                    // When the error body has a ResponseStatus.Message, this stub uses it as the
                    // exception's Message. In ServiceStack's client, Message is the HTTP status
                    // description, and only ErrorMessage carries the service's message.
                    throw new WebServiceException(message) { StatusCode = (int)reply.StatusCode, ResponseDto = dto, ErrorMessage = message };
                }
                return string.IsNullOrEmpty(text) ? default(TResponse) : JsonSerializer.Deserialize<TResponse>(text, Options);
            }
        }
    }

    /// <summary>A reply from the service with an HTTP error status.</summary>
    public class WebServiceException : Exception
    {
        public WebServiceException(string message) : base(message)
        {
        }

        public int StatusCode { get; set; }
        public string ErrorMessage { get; set; }
        public object ResponseDto { get; set; }
    }
}
