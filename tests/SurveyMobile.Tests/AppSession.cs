using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Views;
using Android.Widget;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Platform;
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
            session.RecordTrace();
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
            RecordTrace();
        }

        /// <summary>The binding warnings of the screens opened since the (re)start.</summary>
        public List<string> BindingWarnings { get; } = new List<string>();

        private void RecordTrace()
        {
            Mvx.RegisterSingleton<IMvxTrace>(new TraceRecorder(BindingWarnings));
        }

        public Activity Current => Host.Current;

        /// <summary>Waits for an alert (not a progress dialog) on screen and gives it back.</summary>
        public AlertDialog Alert()
        {
            Assert.True(Host.WaitFor(() => ActivityHost.Dialogs.Any(d => d is AlertDialog && !(d is ProgressDialog))), "No alert was shown");
            return (AlertDialog)ActivityHost.Dialogs.Last(d => d is AlertDialog && !(d is ProgressDialog));
        }

        /// <summary>Waits for screen T; no screen opened so far may have reported a binding it could not make.</summary>
        public T Screen<T>() where T : Activity
        {
            Assert.True(Host.WaitFor(() => Current is T), $"Expected {typeof(T).Name}, but {Current?.GetType().Name} is shown");
            Assert.Empty(BindingWarnings);
            return (T)Current;
        }

        /// <summary>
        /// The view on the current screen (or under <paramref name="root"/>) whose MvxBind text binds
        /// <paramref name="binding"/>: a source path ("PassWord"), or a target and path ("Text Comments").
        /// </summary>
        public T Bound<T>(string binding, View root = null) where T : View
        {
            root = root ?? Current.Window.DecorView;
            var found = ((ViewGroup)root).Descendants().Prepend(root).OfType<T>().Where(v => v.IsShown && Binds(v, binding)).ToList();
            Assert.True(found.Count == 1, $"{found.Count} shown {typeof(T).Name} views bind {binding} on {Current?.GetType().Name}");
            return found[0];
        }

        private static bool Binds(View view, string binding)
        {
            var text = view.Attributes?.GetAttributeValue(null, "MvxBind");
            return text != null && text.Split(';').Select(p => p.Trim()).Any(p => p == binding || p.Substring(p.IndexOf(' ') + 1) == binding || p.EndsWith("(" + binding + ")"));
        }

        /// <summary>Types into the edit field bound to <paramref name="binding"/>.</summary>
        public void Type(string binding, string text, View root = null)
        {
            var field = Bound<EditText>(binding, root);
            Assert.True(field.Enabled, binding + " is disabled");
            ActivityHost.Enter();
            field.Text = text;
            ActivityHost.RunPending();
        }

        /// <summary>Taps the (enabled) view whose click is bound to <paramref name="command"/>.</summary>
        public void Tap(string command, View root = null)
        {
            var view = Bound<View>("Click " + command, root);
            Assert.True(view.Enabled, command + " is disabled");
            ActivityHost.Enter();
            view.PerformClick();
            ActivityHost.RunPending();
        }

        /// <summary>The shown text of the view bound to <paramref name="binding"/>.</summary>
        public string Shown(string binding, View root = null) => Bound<TextView>(binding, root).Text;

        /// <summary>The position of the row of the list bound to <paramref name="itemsSource"/> that shows <paramref name="text"/>.</summary>
        public int Row(string itemsSource, string text, View root = null)
        {
            var list = Bound<AdapterView>("ItemsSource " + itemsSource, root);
            var position = Enumerable.Range(0, list.Count).FirstOrDefault(i => RowTexts(list.GetItemView(i)).Contains(text), -1);
            Assert.True(position >= 0, $"No row of {itemsSource} shows \"{text}\"");
            return position;
        }

        /// <summary>The texts the rows of the list bound to <paramref name="itemsSource"/> show, a line a row.</summary>
        public List<string> Rows(string itemsSource, View root = null)
        {
            var list = Bound<AdapterView>("ItemsSource " + itemsSource, root);
            return Enumerable.Range(0, list.Count).Select(i => string.Join(" | ", RowTexts(list.GetItemView(i)))).ToList();
        }

        private static IEnumerable<string> RowTexts(View row) => ((ViewGroup)row).Descendants().OfType<TextView>().Select(t => t.Text);

        /// <summary>Taps the row that shows <paramref name="text"/> in the list bound to <paramref name="itemsSource"/>.</summary>
        public void TapRow(string itemsSource, string text, View root = null) => TapRow(itemsSource, Row(itemsSource, text, root), root);

        /// <summary>Taps row <paramref name="position"/> of the list bound to <paramref name="itemsSource"/>.</summary>
        public void TapRow(string itemsSource, int position, View root = null)
        {
            var list = Bound<AdapterView>("ItemsSource " + itemsSource, root);
            Assert.InRange(position, 0, list.Count - 1);
            ActivityHost.Enter();
            list.ClickItem(position);
            ActivityHost.RunPending();
        }

        /// <summary>Opens the spinner bound to <paramref name="itemsSource"/> and picks the item that shows <paramref name="text"/>.</summary>
        public void Pick(string itemsSource, string text, View root = null)
        {
            var spinner = Bound<Spinner>("ItemsSource " + itemsSource, root);
            Assert.True(spinner.Enabled, itemsSource + " is disabled");
            ActivityHost.Enter();
            spinner.PerformClick();
            ((AlertDialog)ActivityHost.LastDialog).ChooseItem(text);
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
        /// and password into their fields and taps Login; gives back the login screen.
        /// </summary>
        public LoginView TapLogin(string user, string password)
        {
            var login = Screen<LoginView>();
            Host.WaitFor(() => !ActivityHost.Dialogs.Any(d => d is ProgressDialog));
            if (ActivityHost.Dialogs.LastOrDefault(d => d is AlertDialog) is AlertDialog registered)
            {
                registered.PressPositive();
            }
            Type("UserName", user);
            Type("PassWord", password);
            login.FindViewById<Android.Widget.Button>(Resource.Id.LoginButton).PerformClick();
            return login;
        }

        /// <summary>
        /// From the surveys screen, once a client: menu Check Out Surveys, waits for the build check
        /// and the clients, picks the client, taps the surveys' rows, taps Check Out and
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
                    TapRow("SurveyAndSites", viewModel.SurveyAndSites.FindIndex(s => s.Id == id));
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
            OpenBuildings(surveyId);
            foreach (var name in buildings)
            {
                TapRow("Locations", name);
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

        /// <summary>Keeps the warnings of the bindings (tag MvxBind); other trace lines are dropped, as the app's own trace does.</summary>
        private sealed class TraceRecorder : IMvxTrace
        {
            private readonly List<string> _warnings;

            public TraceRecorder(List<string> warnings)
            {
                _warnings = warnings;
            }

            public void Trace(MvxTraceLevel level, string tag, Func<string> message) => Trace(level, tag, message());

            public void Trace(MvxTraceLevel level, string tag, string message, params object[] args) => Trace(level, tag, string.Format(message, args));

            public void Trace(MvxTraceLevel level, string tag, string message)
            {
                if (level == MvxTraceLevel.Warning && tag == "MvxBind")
                {
                    lock (_warnings)
                    {
                        _warnings.Add(message);
                    }
                }
            }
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
