// Stand-in for Android.App.Activity: content view, title, menus, results and lifecycle callbacks driven by ActivityHost (Mono.Android is not on this machine).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Database;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.App
{
    internal enum ActivityState
    {
        New,
        Created,
        Started,
        Resumed,
        Paused,
        Stopped,
        Destroyed,
    }

    internal sealed class PendingResult
    {
        public PendingResult(int requestCode, Result resultCode, Intent data, Fragment fragment)
        {
            RequestCode = requestCode;
            ResultCode = resultCode;
            Data = data;
            Fragment = fragment;
        }

        public int RequestCode { get; }
        public Result ResultCode { get; }
        public Intent Data { get; }
        public Fragment Fragment { get; }
    }

    /// <summary>
    /// A screen. ActivityHost creates it (parameterless constructor), gives it its Intent and runs
    /// OnCreate, OnStart, OnResume; Finish or another activity on top runs OnPause, OnStop and
    /// OnDestroy. Results of StartActivityForResult come back through OnActivityResult.
    /// </summary>
    [Register("android/app/Activity")]
    public class Activity : ContextThemeWrapper, IOnCreateContextMenuListener, LayoutInflater.IFactory
    {
        private Window _window;
        private ActionBar _actionBar;
        private FragmentManager _fragmentManager;
        private LayoutInflater _layoutInflater;
        private string _title;
        private Menu _optionsMenu;
        private bool _menuInvalidated;

        public Activity()
        {
        }

        protected Activity(IntPtr javaReference, JniHandleOwnership transfer)
        {
        }

        internal ActivityState State { get; set; } = ActivityState.New;
        internal Activity ResultTo { get; set; }
        internal int RequestCode { get; set; } = -1;
        internal Fragment RequestFragment { get; set; }
        internal bool ResultSent { get; set; }
        internal bool NoHistory { get; set; }
        internal List<PendingResult> PendingResults { get; } = new List<PendingResult>();
        internal List<Intent> PendingNewIntents { get; } = new List<Intent>();
        internal bool CreateDone { get; private set; }

        /// <summary>The result set with SetResult (Canceled until set).</summary>
        public Result ResultCode { get; private set; } = Result.Canceled;
        public Intent ResultData { get; private set; }

        public virtual Intent Intent { get; set; }
        public bool IsFinishing { get; internal set; }
        public bool IsDestroyed => State == ActivityState.Destroyed;
        public bool IsResumed => State == ActivityState.Resumed;
        /// <summary>
        /// Always false in this stub; on Android it is true while the activity is being destroyed
        /// so that it can be recreated for a configuration change.
        /// </summary>
        public bool IsChangingConfigurations => false;
        public Activity Parent => null;
        public ComponentName ComponentName => new ComponentName(this, GetType());
        public ComponentName CallingActivity => ResultTo?.ComponentName;
        public string CallingPackage => ResultTo == null ? null : PackageName;
        public string LocalClassName => GetType().FullName;
        public ScreenOrientation RequestedOrientation { get; set; } = ScreenOrientation.Unspecified;
        /// <summary>
        /// A fixed 1 in this stub; on Android it is the id of the task that actually holds the
        /// activity.
        /// </summary>
        public int TaskId => 1;
        public bool IsTaskRoot => ActivityHost.Stack.FirstOrDefault() == this;

        public Application Application => AppState.Current.Application;

        /// <summary>The [Activity] attribute of this class, if any.</summary>
        public ActivityAttribute ActivityInfo => GetType().GetCustomAttribute<ActivityAttribute>(false);

        public Window Window => _window ?? (_window = new Window(this));

        public View CurrentFocus => Window.CurrentFocus;

        public ActionBar ActionBar => _actionBar ?? (_actionBar = new ActionBar(this));

        public FragmentManager FragmentManager => _fragmentManager ?? (_fragmentManager = new FragmentManager(this));

        public virtual LayoutInflater LayoutInflater => _layoutInflater ?? (_layoutInflater = new LayoutInflater(this));

        public virtual MenuInflater MenuInflater => new MenuInflater(this);

        /// <summary>The options menu as last built (null before the activity first resumed).</summary>
        public IMenu OptionsMenu => _optionsMenu;

        public string Title
        {
            get => _title ?? DefaultTitle();
            set
            {
                _title = value;
                Window.Decor.TitleView.Text = value;
                OnTitleChanged(new Java.Lang.String(value ?? string.Empty), new Android.Graphics.Color(0));
            }
        }

        public Java.Lang.ICharSequence TitleFormatted
        {
            get => new Java.Lang.String(Title ?? string.Empty);
            set => Title = value?.ToString();
        }

        public void SetTitle(int titleId) => Title = GetString(titleId);

        private string DefaultTitle()
        {
            var label = ActivityInfo?.Label;
            if (label != null) return AppState.Current.Table.ResolveText(label);
            return AppState.Current.Label != null ? AppState.Current.Table.ResolveText(AppState.Current.Label) : PackageName;
        }

        protected virtual void OnTitleChanged(Java.Lang.ICharSequence title, Android.Graphics.Color color)
        {
        }

        // ----- content -----

        public virtual void SetContentView(int layoutResID)
        {
            var content = Window.Decor.ContentFrame;
            content.RemoveAllViews();
            LayoutInflater.Inflate(layoutResID, content, true);
            OnContentChanged();
        }

        public virtual void SetContentView(View view)
        {
            var content = Window.Decor.ContentFrame;
            content.RemoveAllViews();
            content.AddView(view);
            OnContentChanged();
        }

        public virtual void SetContentView(View view, ViewGroup.LayoutParams @params)
        {
            view.LayoutParameters = @params;
            SetContentView(view);
        }

        public virtual void AddContentView(View view, ViewGroup.LayoutParams @params)
        {
            view.LayoutParameters = @params;
            Window.Decor.ContentFrame.AddView(view);
            OnContentChanged();
        }

        public virtual void OnContentChanged()
        {
        }

        /// <summary>The root view set with SetContentView (null before).</summary>
        public View ContentView => Window.Decor.ContentFrame.GetChildAt(0);

        public virtual View FindViewById(int id) => Window.FindViewById(id);

        public T FindViewById<T>(int id) where T : View => Window.FindViewById<T>(id);

        public virtual View OnCreateView(string name, Context context, IAttributeSet attrs) => null;

        View LayoutInflater.IFactory.OnCreateView(string name, Context context, IAttributeSet attrs) => OnCreateView(name, context, attrs);

        /// <summary>
        /// This stub returns true and turns on no feature. Android applies the feature, returns
        /// whether it is supported, and throws if it is called after content has been added.
        /// </summary>
        public bool RequestWindowFeature(WindowFeatures featureId) => true;

        // ----- lifecycle callbacks (the host drives them) -----

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnPostCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnRestart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPostResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnSaveInstanceState(Bundle outState) { }
        protected virtual void OnRestoreInstanceState(Bundle savedInstanceState) { }
        protected virtual void OnNewIntent(Intent intent) { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        protected virtual void OnUserLeaveHint() { }
        public virtual void OnUserInteraction() { }
        public virtual void OnAttachedToWindow() { }
        public virtual void OnDetachedFromWindow() { }
        public virtual void OnWindowFocusChanged(bool hasFocus) { }
        public virtual void OnConfigurationChanged(Configuration newConfig) { }
        public virtual void OnLowMemory() { }
        public virtual void OnAttachFragment(Fragment fragment) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
        /// <summary>
        /// This stub runs OnBackPressed on key down for Back, and OnKeyUp returns false. On
        /// Android, key down only starts tracking the Back key for apps targeting current levels,
        /// and OnBackPressed runs on the matching key up.
        /// </summary>
        public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            if (keyCode == Keycode.Back)
            {
                OnBackPressed();
                return true;
            }
            return false;
        }
        public virtual bool OnKeyUp(Keycode keyCode, KeyEvent e) => false;

        /// <summary>Back: pops the fragment back stack, else finishes.</summary>
        public virtual void OnBackPressed()
        {
            if (_fragmentManager != null && _fragmentManager.PopBackStackImmediate())
            {
                return;
            }
            Finish();
        }

        internal void PerformCreate(Bundle bundle)
        {
            State = ActivityState.Created;
            Window.Decor.TitleView.Text = Title;
            OnCreate(bundle);
            CreateDone = true;
            _fragmentManager?.ExecutePendingTransactions();
            if (bundle != null) OnRestoreInstanceState(bundle);
            OnPostCreate(bundle);
        }

        internal void PerformStart()
        {
            _fragmentManager?.ExecutePendingTransactions();
            OnStart();
            State = ActivityState.Started;
            _fragmentManager?.DispatchStart();
        }

        internal void PerformRestart()
        {
            OnRestart();
            PerformStart();
        }

        internal void PerformResume()
        {
            OnResume();
            State = ActivityState.Resumed;
            _fragmentManager?.DispatchResume();
            OnPostResume();
        }

        internal void PerformPause()
        {
            _fragmentManager?.DispatchPause();
            OnPause();
            State = ActivityState.Paused;
        }

        internal void PerformSaveState()
        {
            // This stub passes a fresh bundle and drops it after the call. On Android the saved
            // bundle is kept and handed back to OnCreate and OnRestoreInstanceState when the
            // activity is recreated.
            OnSaveInstanceState(new Bundle());
        }

        internal void PerformStop()
        {
            _fragmentManager?.DispatchStop();
            OnStop();
            State = ActivityState.Stopped;
        }

        internal void PerformDestroy()
        {
            _fragmentManager?.DispatchDestroy();
            OnDestroy();
            State = ActivityState.Destroyed;
            ActivityHost.DismissLeakedDialogs(this);
        }

        internal void PerformNewIntent(Intent intent) => OnNewIntent(intent);

        internal void DispatchActivityResult(PendingResult result)
        {
            if (result.Fragment != null)
            {
                result.Fragment.OnActivityResult(result.RequestCode, result.ResultCode, result.Data);
            }
            else
            {
                OnActivityResult(result.RequestCode, result.ResultCode, result.Data);
            }
        }

        // ----- navigation -----

        public override void StartActivity(Intent intent)
        {
            ActivityHost.Start(this, intent, -1, null);
        }

        public void StartActivityForResult(Intent intent, int requestCode)
        {
            ActivityHost.Start(this, intent, requestCode, null);
        }

        /// <summary>
        /// The options bundle is ignored in this stub; Android applies it, for example to choose
        /// the transition animation.
        /// </summary>
        public void StartActivityForResult(Intent intent, int requestCode, Bundle options) => StartActivityForResult(intent, requestCode);

        public void StartActivityForResult(Type activityType, int requestCode) => StartActivityForResult(new Intent(this, activityType), requestCode);

        public void StartActivityFromFragment(Fragment fragment, Intent intent, int requestCode)
        {
            ActivityHost.Start(this, intent, requestCode, requestCode >= 0 ? fragment : null);
        }

        public void SetResult(Result resultCode)
        {
            ResultCode = resultCode;
            ResultData = null;
        }

        public void SetResult(Result resultCode, Intent data)
        {
            ResultCode = resultCode;
            ResultData = data;
        }

        public virtual void Finish() => ActivityHost.Finish(this);

        /// <summary>Finishes this activity and every activity below it.</summary>
        public void FinishAffinity()
        {
            var stack = ActivityHost.Stack;
            var index = stack.ToList().IndexOf(this);
            for (var i = 0; i < index; i++) stack[i].IsFinishing = true;
            ActivityHost.Finish(this);
        }

        public void FinishActivity(int requestCode)
        {
            foreach (var activity in ActivityHost.Stack.Where(a => a.ResultTo == this && a.RequestCode == requestCode).ToList())
            {
                activity.Finish();
            }
        }

        /// <summary>
        /// This stub returns true and moves nothing. On Android the task goes behind the others,
        /// and with nonRoot false that happens only for the task's root activity, returning false
        /// otherwise.
        /// </summary>
        public bool MoveTaskToBack(bool nonRoot) => true;

        public virtual bool NavigateUpTo(Intent upIntent) => ActivityHost.NavigateUp(this, upIntent?.ActivityType);

        public virtual bool OnNavigateUp() => ActivityHost.NavigateUp(this, ActivityInfo?.ParentActivity);

        public Intent ParentActivityIntent => ActivityInfo?.ParentActivity == null ? null : new Intent(this, ActivityInfo.ParentActivity);

        /// <summary>Runs the action on the UI thread: at once when called there, otherwise through the UI queue.</summary>
        public void RunOnUiThread(Action action)
        {
            if (ActivityHost.IsUiThread)
            {
                action();
            }
            else
            {
                ActivityHost.Post(action);
            }
        }

        public void RunOnUiThread(Java.Lang.IRunnable action) => RunOnUiThread(action.Run);

        /// <summary>Asks for permissions: those the manifest declares are granted; the answer comes back through OnRequestPermissionsResult.</summary>
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            var results = permissions.Select(p => PackageManager.CheckPermission(p, PackageName)).ToArray();
            ActivityHost.Post(() => OnRequestPermissionsResult(requestCode, permissions, results));
        }

        /// <summary>
        /// Always false in this stub; on Android it is true after the user has denied the
        /// permission without choosing not to be asked again.
        /// </summary>
        public bool ShouldShowRequestPermissionRationale(string permission) => false;

        [Obsolete("deprecated")]
        public ICursor ManagedQuery(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            // This stub returns the plain query result. On Android a managed cursor is tied to the
            // activity's lifecycle and is deactivated and requeried with it.
            return ContentResolver.Query(uri, projection, selection, selectionArgs, sortOrder);
        }

        public ISharedPreferences GetPreferences(FileCreationMode mode) => GetSharedPreferences(LocalClassName, mode);

        public override object GetSystemService(string name)
        {
            if (name == LayoutInflaterService) return LayoutInflater;
            return base.GetSystemService(name);
        }

        // ----- menus -----

        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;

        public virtual bool OnPrepareOptionsMenu(IMenu menu)
        {
            _fragmentManager?.DispatchPrepareOptionsMenu(menu);
            return true;
        }

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public virtual void OnOptionsMenuClosed(IMenu menu) { }

        /// <summary>
        /// Dispatches a chosen menu item: options items to OnOptionsItemSelected then the fragments
        /// (then Up for the home button), context items to OnContextItemSelected then the fragments.
        /// </summary>
        public virtual bool OnMenuItemSelected(int featureId, IMenuItem item)
        {
            if (featureId == (int)WindowFeatures.ContextMenu)
            {
                return OnContextItemSelected(item) || (_fragmentManager?.DispatchContextItemSelected(item) ?? false);
            }
            if (OnOptionsItemSelected(item)) return true;
            if (_fragmentManager != null && _fragmentManager.DispatchOptionsItemSelected(item)) return true;
            if (item.ItemId == Android.Resource.Id.Home && ActionBar.DisplayHomeAsUp)
            {
                return OnNavigateUp();
            }
            return false;
        }

        public virtual void InvalidateOptionsMenu()
        {
            if (_optionsMenu == null)
            {
                _menuInvalidated = true;
                return;
            }
            BuildOptionsMenu();
        }

        public virtual void OpenOptionsMenu() => EnsureOptionsMenu();

        /// <summary>
        /// Empty in this stub, while OpenOptionsMenu only builds the menu; on Android these show
        /// and hide the options panel.
        /// </summary>
        public virtual void CloseOptionsMenu() { }

        internal IMenu EnsureOptionsMenu()
        {
            if (_optionsMenu == null || _menuInvalidated)
            {
                BuildOptionsMenu();
            }
            return _optionsMenu;
        }

        private void BuildOptionsMenu()
        {
            _menuInvalidated = false;
            var menu = _optionsMenu ?? new Menu(this);
            menu.Clear();
            _optionsMenu = menu;
            var show = OnCreateOptionsMenu(menu);
            _fragmentManager?.DispatchCreateOptionsMenu(menu, MenuInflater);
            if (show) OnPrepareOptionsMenu(menu);
        }

        public virtual void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo) { }

        public virtual bool OnContextItemSelected(IMenuItem item) => false;

        public virtual void OnContextMenuClosed(IMenu menu) { }

        public void RegisterForContextMenu(View view) => view.SetOnCreateContextMenuListener(this);

        public void UnregisterForContextMenu(View view) => view.SetOnCreateContextMenuListener(null);

        public void OpenContextMenu(View view) => ActivityHost.OpenContextMenu(view, -1);

        public void CloseContextMenu() => ActivityHost.CloseContextMenu();

        public override string ToString() => GetType().FullName + (IsFinishing ? " (finishing)" : string.Empty) + " [" + State + "]";
    }

    /// <summary>
    /// Stands for an activity of another app, started by an intent that names no class of this app
    /// (camera capture, file picker, the share chooser...). It sits on the stack like any activity;
    /// the host answers it with <see cref="Answer"/> (or presses back, which answers Canceled).
    /// </summary>
    public sealed class ExternalActivity : Activity
    {
        public ExternalActivity()
        {
        }

        /// <summary>The intent's action (e.g. "android.media.action.IMAGE_CAPTURE").</summary>
        public string Action => Intent?.Action;

        /// <summary>Ends the external activity with a result for the caller, then lets the UI settle.</summary>
        public void Answer(Result resultCode, Intent data = null)
        {
            ActivityHost.Enter();
            SetResult(resultCode, data);
            Finish();
            ActivityHost.RunPending();
        }

        public override string ToString() => "External activity " + Intent + " [" + State + "]";
    }
}
