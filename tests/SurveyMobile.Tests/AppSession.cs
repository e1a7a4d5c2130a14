using System;
using System.IO;
using System.Linq;
using Android.App;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.DependencyInjection;
using SurveyMobile.AndroidHost;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views;
using Xunit;
using Resource = VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Resource;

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

        /// <summary>
        /// Logs in from the login screen (answering the registration dialog if shown): types the
        /// user name and password, taps Login and waits for the surveys screen.
        /// </summary>
        public void LogIn(string user = User, string password = Password)
        {
            TapLogin(user, password);
            ScreenOrAlert<SurveysView>();
        }

        /// <summary>
        /// On the login screen: answers the registration dialog if one is shown, types the user name
        /// and password (as the bound fields would) and taps Login; gives back the login screen.
        /// </summary>
        public LoginView TapLogin(string user, string password)
        {
            var login = Screen<LoginView>();
            Host.WaitFor(() => !ActivityHost.Dialogs.Any(d => d is ProgressDialog));
            if (ActivityHost.Dialogs.LastOrDefault(d => d is AlertDialog) is AlertDialog registered)
            {
                registered.PressPositive();
            }
            var viewModel = (LoginViewModel)login.ViewModel;
            viewModel.UserName = user;
            viewModel.PassWord = password;
            login.FindViewById<Android.Widget.Button>(Resource.Id.LoginButton).PerformClick();
            return login;
        }

        /// <summary>
        /// From the surveys screen, once a client: menu Check Out Surveys, waits for the build check
        /// and the clients, picks the client, selects the surveys in the list, taps Check Out and
        /// waits until the surveys screen lists them.
        /// </summary>
        public void CheckOut(params int[] surveyIds)
        {
            var surveys = Screen<SurveysView>();
            foreach (var ofClient in surveyIds.GroupBy(ClientOf))
            {
                var checkout = OpenCheckout();
                var viewModel = (CheckoutSurveysViewModel)checkout.ViewModel;
                PickClientOf(checkout, ofClient.First());
                foreach (var id in ofClient)
                {
                    viewModel.SelectedSurvey = viewModel.SurveyAndSites.First(s => s.Id == id);
                    viewModel.SurveySelectedCommand.Execute(null);
                }
                ActivityHost.SelectMenuItem(Resource.Id.selectMenuItem);
                ScreenOrAlert<SurveysView>();
            }
            var list = (SurveysViewModel)surveys.ViewModel;
            Assert.True(Host.WaitFor(() => surveyIds.All(id => list.Surveys.Any(s => s.Id == id))), "The checked-out surveys are not listed");
        }

        /// <summary>Surveys screen menu Check Out Surveys; waits until the clients are loaded.</summary>
        public CheckoutSurveysView OpenCheckout()
        {
            ActivityHost.SelectMenuItem(Resource.Id.menu_checkoutsurveys);
            var checkout = Screen<CheckoutSurveysView>();
            var viewModel = (CheckoutSurveysViewModel)checkout.ViewModel;
            Assert.True(Host.WaitFor(() => viewModel.Clients != null && !ActivityHost.Dialogs.Any(d => d is ProgressDialog && d.IsShowing)), "The clients were not loaded");
            return checkout;
        }

        /// <summary>Taps Select Client, chooses the client of the given seed survey and waits for its surveys.</summary>
        public void PickClientOf(CheckoutSurveysView checkout, int surveyId)
        {
            var viewModel = (CheckoutSurveysViewModel)checkout.ViewModel;
            checkout.FindViewById<Android.Widget.Button>(Resource.Id.SelectClientButton).PerformClick();
            ((AlertDialog)ActivityHost.LastDialog).ChooseItem(ClientOf(surveyId));
            Assert.True(Host.WaitFor(() => viewModel.SurveyAndSites != null && viewModel.SurveyAndSites.Any(s => s.Id == surveyId)), "The client's surveys were not loaded");
        }

        /// <summary>
        /// From the surveys screen: check-out screen, the survey's client, long-press of the survey,
        /// Check Out by Building; waits until the site's buildings are listed.
        /// </summary>
        public SelectBuildingView OpenBuildings(int surveyId)
        {
            var checkout = OpenCheckout();
            PickClientOf(checkout, surveyId);
            var position = ((CheckoutSurveysViewModel)checkout.ViewModel).SurveyAndSites.FindIndex(s => s.Id == surveyId);
            Assert.True(checkout.FindViewById<Android.Widget.ListView>(Resource.Id.SurveyListView).LongClickItem(position));
            ActivityHost.SelectContextMenuItem(Resource.Id.ctxMenuSelectBuildings);
            var select = ScreenOrAlert<SelectBuildingView>();
            var viewModel = (SelectBuildingViewModel)select.ViewModel;
            Assert.True(Host.WaitFor(() => !viewModel.GetLocationsInProgress && !ActivityHost.Dialogs.Any(d => d is ProgressDialog)), "The buildings were not loaded");
            return select;
        }

        /// <summary>Checks out the named buildings of a survey (as OpenBuildings, then select, Check Out); back on the surveys screen.</summary>
        public void CheckOutBuildings(int surveyId, params string[] buildings)
        {
            var viewModel = (SelectBuildingViewModel)OpenBuildings(surveyId).ViewModel;
            foreach (var name in buildings)
            {
                viewModel.SelectedLocation = viewModel.Locations.First(l => l.Name == name);
                viewModel.LocationSelectedCommand.Execute(null);
            }
            ActivityHost.SelectMenuItem(Resource.Id.miCheckOut);
            ScreenOrAlert<SurveysView>();
        }

        /// <summary>The seed's client of a survey (surveys 1 and 2: Northwind Estates; 3: Contoso Housing).</summary>
        public static string ClientOf(int surveyId) => surveyId == 3 ? "Contoso Housing" : "Northwind Estates";

        /// <summary>Waits for screen T; fails at once, with the alert's text, when an alert is shown instead.</summary>
        public T ScreenOrAlert<T>() where T : Activity
        {
            Host.WaitFor(() => Current is T || ActivityHost.Dialogs.Any(d => d is AlertDialog && !(d is ProgressDialog)));
            Assert.True(Current is T, $"Expected {typeof(T).Name}, but {Current?.GetType().Name} shows {ActivityHost.LastDialog}");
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
