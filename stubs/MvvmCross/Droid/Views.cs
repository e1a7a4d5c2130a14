// Replacement for MvvmCross 3's Android views (Cirrious.MvvmCross.Droid.Views), not served by NuGet.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Binding;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Droid.Platform;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Views;

namespace Cirrious.MvvmCross.Droid.Views
{
    /// <summary>An activity over a view model; the presenter hands the request in through the intent, and the view model is loaded as the activity is created.</summary>
    public class MvxActivity : Activity, IMvxAndroidBindingContextOwner
    {
        internal const string ViewModelKey = "MvxViewModelKey";
        private static readonly Dictionary<string, MvxViewModelRequest> Pending = new Dictionary<string, MvxViewModelRequest>();
        private IMvxViewModel _viewModel;

        public IMvxViewModel ViewModel
        {
            get { return _viewModel; }
            set
            {
                _viewModel = value;
                if (value != null)
                {
                    OnViewModelSet();
                }
            }
        }

        public object DataContext
        {
            get { return ViewModel; }
        }

        /// <summary>
        /// Only the GUID key travels in the intent while the request waits in this process-wide
        /// dictionary, so a pending request is lost with the process; MvvmCross serializes the
        /// request into the intent extras instead.
        /// </summary>
        internal static string Park(MvxViewModelRequest request)
        {
            var key = Guid.NewGuid().ToString();
            lock (Pending)
            {
                Pending[key] = request;
            }
            return key;
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            var key = Intent?.GetStringExtra(ViewModelKey);
            if (_viewModel == null && key != null)
            {
                MvxViewModelRequest request;
                lock (Pending)
                {
                    if (Pending.TryGetValue(key, out request))
                    {
                        Pending.Remove(key);
                    }
                }
                if (request != null)
                {
                    ViewModel = MvxViewModelLoader.Load(request);
                }
            }
        }

        /// <summary>Shows the layout, bound to the view model.</summary>
        public override void SetContentView(int layoutResID)
        {
            base.SetContentView(layoutResID);
            MvxBinder.BindTree(ContentView, DataContext);
        }

        protected virtual void OnViewModelSet()
        {
        }
    }

    /// <summary>The launcher activity: runs the setup once, then the app start.</summary>
    public class MvxSplashScreenActivity : MvxActivity
    {
        private readonly int _resourceId;

        public MvxSplashScreenActivity(int resourceId)
        {
            _resourceId = resourceId;
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(_resourceId);
            // In this stub the setup runs synchronously inside OnCreate, whereas MvvmCross runs it
            // on a background thread and starts the app when it completes.
            MvxAndroidSetupSingleton.EnsureInitialized(ApplicationContext, GetType().Assembly);
            Mvx.Resolve<IMvxAppStart>().Start();
        }
    }

    /// <summary>Shows the activity named after the view model (LoginViewModel: LoginView) with that view model.</summary>
    public class MvxAndroidViewPresenter : IMvxViewPresenter
    {
        private readonly Context _applicationContext;
        private readonly System.Reflection.Assembly _viewAssembly;

        public MvxAndroidViewPresenter(Context applicationContext, System.Reflection.Assembly viewAssembly)
        {
            _applicationContext = applicationContext;
            _viewAssembly = viewAssembly;
        }

        public void Show(MvxViewModelRequest request)
        {
            var viewName = request.ViewModelType.Name.Substring(0, request.ViewModelType.Name.Length - "Model".Length);
            var viewType = _viewAssembly.GetTypes().FirstOrDefault(t => t.Name == viewName && typeof(Activity).IsAssignableFrom(t));
            if (viewType == null)
            {
                throw new InvalidOperationException("No view found for " + request.ViewModelType.Name);
            }
            var context = (Context)ActivityHost.Current ?? _applicationContext;
            var intent = new Intent(context, viewType);
            intent.PutExtra(MvxActivity.ViewModelKey, MvxActivity.Park(request));
            context.StartActivity(intent);
        }

        public void Close(IMvxViewModel toClose)
        {
            var activity = ActivityHost.Stack.OfType<MvxActivity>().LastOrDefault(a => a.ViewModel == toClose);
            activity?.Finish();
        }
    }
}
