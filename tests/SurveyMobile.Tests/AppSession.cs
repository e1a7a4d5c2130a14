using System;
using System.IO;
using System.Linq;
using Android.App;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.DependencyInjection;
using SurveyMobile.AndroidHost;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SurveyMobile.Tests
{
    /// <summary>
    /// One run of the app as on a new tablet: the replacement service on a free loopback port, a new
    /// device folder, and the app started through the AndroidHost start.
    /// </summary>
    public sealed class AppSession : IDisposable
    {
        public const string User = "jsmith";
        public const string Password = "Survey123!";

        private WebApplication _service;

        public string DeviceRoot { get; private set; }
        public string ServiceUrl { get; private set; }
        public Host Host { get; private set; }

        public static AppSession Start(bool withService = true, params string[] serviceArgs)
        {
            var session = new AppSession { DeviceRoot = Path.Combine(Path.GetTempPath(), "surveymobile-" + Guid.NewGuid().ToString("N")) };
            Environment.SetEnvironmentVariable("SURVEYMOBILE_DEVICE_ROOT", session.DeviceRoot);
            session.StartService(serviceArgs);
            if (!withService)
            {
                session.StopService();
            }
            session.Host = Host.Start();
            return session;
        }

        /// <summary>Starts the service (again) and points the app's client at it.</summary>
        public void StartService(params string[] serviceArgs)
        {
            _service = MobileNLWebService.ServiceHost.Build(new[] { "--urls", "http://127.0.0.1:0" }.Concat(serviceArgs).ToArray());
            _service.StartAsync().GetAwaiter().GetResult();
            ServiceUrl = _service.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First() + "/";
            Environment.SetEnvironmentVariable("SURVEYMOBILE_SERVICE_URL", ServiceUrl);
        }

        /// <summary>Stops the service; the app's client keeps its address, so its requests now fail.</summary>
        public void StopService()
        {
            _service?.StopAsync().GetAwaiter().GetResult();
            _service = null;
        }

        /// <summary>Starts the app again on the same tablet (same device folder), as after closing it.</summary>
        public void Restart()
        {
            Host = Host.Start();
        }

        public Activity Current => Host.Current;

        /// <summary>Waits for an alert (not a progress dialog) on screen and gives it back.</summary>
        public AlertDialog Alert()
        {
            Assert.True(Host.WaitFor(() => ActivityHost.Dialogs.Any(d => d is AlertDialog && !(d is ProgressDialog))), "No alert was shown");
            return (AlertDialog)ActivityHost.Dialogs.Last(d => d is AlertDialog && !(d is ProgressDialog));
        }

        public T Screen<T>() where T : Activity
        {
            Assert.True(Host.WaitFor(() => Current is T), $"Expected {typeof(T).Name}, but {Current?.GetType().Name} is shown");
            return (T)Current;
        }

        public void Dispose()
        {
            StopService();
            try
            {
                Directory.Delete(DeviceRoot, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
