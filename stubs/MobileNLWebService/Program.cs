// Replacement for the survey web service (the real one is not reachable here): an ASP.NET Core app
// answering POST /json/reply/{RequestTypeName} the way stubs/ServiceStack's JsonServiceClient calls it.
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using ServiceStack.Common.ServiceClient.Web;

namespace MobileNLWebService
{
    public static class ServiceHost
    {
        public const string SessionCookie = "ss-id";

        public static void Main(string[] args)
        {
            Build(args).Run();
        }

        /// <summary>Builds the app (seed from seed.json beside the assembly unless --seed names another file); loopback URLs only.</summary>
        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            var urls = builder.Configuration["urls"];
            if (string.IsNullOrEmpty(urls))
            {
                urls = "http://127.0.0.1:5099";
                builder.WebHost.UseUrls(urls);
            }
            foreach (var url in urls.Split(';', StringSplitOptions.RemoveEmptyEntries))
            {
                if (!Uri.TryCreate(url.Trim(), UriKind.Absolute, out var uri)
                    || !(uri.Host == "localhost" || (IPAddress.TryParse(uri.Host.Trim('[', ']'), out var ip) && IPAddress.IsLoopback(ip))))
                {
                    throw new InvalidOperationException("The service binds to loopback addresses only, not " + url);
                }
            }

            var seedPath = builder.Configuration["seed"] ?? Path.Combine(AppContext.BaseDirectory, "seed.json");
            var store = new SurveyStore(Seed.Load(seedPath, builder.Configuration));
            var app = builder.Build();
            app.MapPost("/json/reply/{name}", (string name, HttpContext ctx) => Reply(store, name, ctx));
            return app;
        }

        private static async Task Reply(SurveyStore store, string name, HttpContext ctx)
        {
            string body;
            using (var reader = new StreamReader(ctx.Request.Body))
            {
                body = await reader.ReadToEndAsync();
            }

            int status = 200;
            object reply;
            try
            {
                var caller = new Caller { SessionId = ctx.Request.Cookies[SessionCookie] };
                reply = store.Dispatch(name, body, caller);
                if (reply is AuthResponse auth)
                {
                    ctx.Response.Cookies.Append(SessionCookie, auth.SessionId, new CookieOptions { HttpOnly = true, Path = "/" });
                }
            }
            catch (Exception ex)
            {
                var error = ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
                status = error is ServiceError se ? se.Status : error is JsonException ? 400 : 500;
                reply = new { ResponseStatus = new ResponseStatus { ErrorCode = error.GetType().Name, Message = error.Message } };
            }

            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "application/json; charset=utf-8";
            await ctx.Response.WriteAsync(JsonSerializer.Serialize(reply, reply.GetType(), SurveyStore.Json));
        }
    }
}
