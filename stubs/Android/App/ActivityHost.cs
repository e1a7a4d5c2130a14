// Stand-in for the system side of Android (activity manager, window manager, notification of toasts): the host-facing driver of the stand-in UI (Mono.Android is not on this machine).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.Content;
using Android.Content.PM;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    /// <summary>
    /// What a person and the system do to the app, for a host (an example program or a test):
    /// launch activities, read the activity stack, the shown dialogs and toasts, press back, pick
    /// menu items, and run the UI queue.
    /// <para>
    /// Threading: the UI thread is the thread that created the application context or last called
    /// a host method here. RunOnUiThread/Handler.Post/View.Post from another thread queue their work;
    /// the host runs the queue with <see cref="RunPending"/> or <see cref="WaitFor"/>. StartActivity
    /// and Finish called off the UI thread are queued the same way. Host methods run the queue before
    /// they return.
    /// </para>
    /// </summary>
    public static class ActivityHost
    {
        private static readonly object _lock = new object();
        private static readonly List<Activity> _stack = new List<Activity>();
        private static readonly List<Dialog> _dialogs = new List<Dialog>();
        private static readonly List<string> _toasts = new List<string>();
        private static readonly List<Intent> _broadcasts = new List<Intent>();
        private static readonly ConcurrentQueue<Action> _queue = new ConcurrentQueue<Action>();
        private static readonly AutoResetEvent _posted = new AutoResetEvent(false);
        private static int _uiThreadId = -1;
        private static bool _settling;
        private static bool _dirty;
        private static Menu _contextMenu;
        private static Activity _contextMenuActivity;

        /// <summary>The activity on top of the stack (the one on screen), or null when none is left.</summary>
        public static Activity Current
        {
            get { lock (_lock) return _stack.LastOrDefault(); }
        }

        /// <summary>The activities from the bottom of the stack to the top.</summary>
        public static IReadOnlyList<Activity> Stack
        {
            get { lock (_lock) return _stack.ToList(); }
        }

        /// <summary>The dialogs on screen (those of the current activity, or of no activity), oldest first.</summary>
        public static IReadOnlyList<Dialog> Dialogs
        {
            get
            {
                lock (_lock)
                {
                    var current = _stack.LastOrDefault();
                    return _dialogs.Where(d => d.OwnerActivity == null || d.OwnerActivity == current).ToList();
                }
            }
        }

        /// <summary>Every shown dialog, also those of activities that are not on top (whose windows are hidden).</summary>
        public static IReadOnlyList<Dialog> AllDialogs
        {
            get { lock (_lock) return _dialogs.ToList(); }
        }

        /// <summary>The dialog on screen that was shown last, or null.</summary>
        public static Dialog LastDialog => Dialogs.LastOrDefault();

        /// <summary>The texts of all toasts shown, oldest first.</summary>
        public static IReadOnlyList<string> Toasts
        {
            get { lock (_lock) return _toasts.ToList(); }
        }

        public static string LastToast
        {
            get { lock (_lock) return _toasts.LastOrDefault(); }
        }

        /// <summary>The broadcasts the app sent (media scanner requests...).</summary>
        public static IReadOnlyList<Intent> Broadcasts
        {
            get { lock (_lock) return _broadcasts.ToList(); }
        }

        /// <summary>The context menu on screen, or null.</summary>
        public static IContextMenu ContextMenu => _contextMenu;

        public static event EventHandler<string> ToastShown;

        public static bool IsUiThread => Environment.CurrentManagedThreadId == _uiThreadId;

        internal static void MakeCurrentThreadUiThread() => _uiThreadId = Environment.CurrentManagedThreadId;

        /// <summary>Makes the calling thread the UI thread (every host method does this first).</summary>
        public static void Enter() => MakeCurrentThreadUiThread();

        /// <summary>Forgets every activity, dialog, toast, broadcast and queued action (a new process).</summary>
        public static void Reset()
        {
            lock (_lock)
            {
                _stack.Clear();
                _dialogs.Clear();
                _toasts.Clear();
                _broadcasts.Clear();
                _contextMenu = null;
                _contextMenuActivity = null;
                _settling = false;
                _dirty = false;
            }
            while (_queue.TryDequeue(out _))
            {
            }
        }

        // ----- UI queue -----

        /// <summary>Queues an action for the UI thread.</summary>
        public static void Post(Action action)
        {
            if (action == null) return;
            _queue.Enqueue(action);
            _posted.Set();
        }

        /// <summary>Runs the queued UI actions (and those they queue) on the calling thread; returns how many ran.</summary>
        public static int RunPending()
        {
            Enter();
            var count = 0;
            while (count < 100000 && _queue.TryDequeue(out var action))
            {
                action();
                count++;
            }
            return count;
        }

        /// <summary>Runs the UI queue until <paramref name="condition"/> holds or the time is up; true when it holds.</summary>
        public static bool WaitFor(Func<bool> condition, TimeSpan timeout)
        {
            var deadline = DateTime.UtcNow + timeout;
            while (true)
            {
                RunPending();
                if (condition()) return true;
                var left = deadline - DateTime.UtcNow;
                if (left <= TimeSpan.Zero) return false;
                _posted.WaitOne(left < TimeSpan.FromMilliseconds(50) ? left : TimeSpan.FromMilliseconds(50));
            }
        }

        // ----- launching -----

        /// <summary>The app's launcher activity: the [Activity(MainLauncher = true)] class of the app assembly.</summary>
        public static Type FindLauncherActivity()
        {
            var assembly = AppState.Current?.AppAssembly;
            if (assembly == null) return null;
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types.Where(t => t != null).ToArray();
            }
            return types.FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && t.GetCustomAttribute<ActivityAttribute>(false)?.MainLauncher == true);
        }

        /// <summary>Starts the launcher activity as the home screen does; returns it.</summary>
        public static Activity LaunchLauncher()
        {
            var type = FindLauncherActivity() ?? throw new InvalidOperationException("The app assembly has no [Activity(MainLauncher = true)] class.");
            var intent = new Intent(Application.Context, type).SetAction(Intent.ActionMain).AddCategory(Intent.CategoryLauncher);
            return Launch(intent);
        }

        /// <summary>Starts an activity by class (as the system does for an explicit intent); returns the new instance.</summary>
        public static Activity Launch(Type activityType, Intent intent = null)
        {
            intent = intent ?? new Intent(Application.Context, activityType);
            if (intent.ActivityType == null) intent.SetClass(Application.Context, activityType);
            return Launch(intent);
        }

        public static Activity Launch(Intent intent)
        {
            Enter();
            Activity created = null;
            StartCore(null, intent, -1, null, a => created = a);
            RunPending();
            return created;
        }

        internal static void Start(Activity from, Intent intent, int requestCode, Fragment fragment)
        {
            if (intent == null) throw new ArgumentNullException(nameof(intent));
            if (!IsUiThread)
            {
                Post(() => StartCore(from, intent, requestCode, fragment, null));
                return;
            }
            StartCore(from, intent, requestCode, fragment, null);
        }

        private static void StartCore(Activity from, Intent intent, int requestCode, Fragment fragment, Action<Activity> created)
        {
            var type = intent.ActivityType;
            if (type != null && !typeof(Activity).IsAssignableFrom(type))
            {
                throw new ActivityNotFoundException($"Unable to find explicit activity class {type.FullName}; it is not an Activity.");
            }
            var info = type?.GetCustomAttribute<ActivityAttribute>(false);
            Log.Info("ActivityManager", $"START {intent}" + (requestCode >= 0 ? $" for result {requestCode}" : string.Empty) + (from != null ? $" from {from.GetType().Name}" : string.Empty));

            if (type != null)
            {
                var mode = info?.LaunchMode ?? LaunchMode.Multiple;
                Activity existing = null;
                lock (_lock)
                {
                    var alive = _stack.Where(a => !a.IsFinishing).ToList();
                    if ((mode == LaunchMode.SingleTop || intent.Flags.HasFlag(ActivityFlags.SingleTop)) && alive.LastOrDefault()?.GetType() == type)
                    {
                        existing = alive.Last();
                    }
                    else if (mode == LaunchMode.SingleTask || mode == LaunchMode.SingleInstance || intent.Flags.HasFlag(ActivityFlags.ClearTop))
                    {
                        existing = alive.LastOrDefault(a => a.GetType() == type);
                    }
                    if (existing != null)
                    {
                        var index = _stack.IndexOf(existing);
                        foreach (var above in _stack.Skip(index + 1)) above.IsFinishing = true;
                        if (intent.Flags.HasFlag(ActivityFlags.ClearTop) && mode == LaunchMode.Multiple && !intent.Flags.HasFlag(ActivityFlags.SingleTop))
                        {
                            existing.IsFinishing = true;
                            existing = null;
                        }
                        else
                        {
                            existing.PendingNewIntents.Add(intent);
                        }
                    }
                }
                if (existing != null)
                {
                    created?.Invoke(existing);
                    Settle();
                    return;
                }
            }

            var activity = type == null ? new ExternalActivity() : (Activity)Activator.CreateInstance(type);
            activity.AttachBase(AppState.Current.Application);
            activity.Intent = intent;
            if (requestCode >= 0 && from != null)
            {
                activity.ResultTo = from;
                activity.RequestCode = requestCode;
                activity.RequestFragment = fragment;
            }
            activity.NoHistory = info?.NoHistory == true || intent.Flags.HasFlag(ActivityFlags.NoHistory);
            lock (_lock) _stack.Add(activity);
            created?.Invoke(activity);
            Settle();
        }

        internal static void Finish(Activity activity)
        {
            if (!IsUiThread)
            {
                Post(() => Finish(activity));
                return;
            }
            if (activity.IsFinishing) return;
            activity.IsFinishing = true;
            Log.Info("ActivityManager", $"FINISH {activity.GetType().FullName}");
            bool inStack;
            lock (_lock) inStack = _stack.Contains(activity);
            if (inStack) Settle();
        }

        internal static bool NavigateUp(Activity from, Type parentType)
        {
            if (parentType == null) return false;
            Activity parent;
            lock (_lock) parent = _stack.Take(_stack.IndexOf(from)).LastOrDefault(a => a.GetType() == parentType && !a.IsFinishing);
            if (parent != null)
            {
                lock (_lock)
                {
                    foreach (var above in _stack.Skip(_stack.IndexOf(parent) + 1)) above.IsFinishing = true;
                }
                Settle();
                return true;
            }
            from.IsFinishing = true;
            StartCore(from, new Intent(from, parentType), -1, null, null);
            return true;
        }

        /// <summary>Brings the stack to rest: the top activity resumed, the others paused/stopped, finished ones destroyed.</summary>
        internal static void Settle()
        {
            if (_settling)
            {
                _dirty = true;
                return;
            }
            _settling = true;
            try
            {
                var rounds = 0;
                do
                {
                    _dirty = false;
                    if (++rounds > 10000) throw new InvalidOperationException("The activity stack does not come to rest.");
                    SettleOnce();
                }
                while (_dirty);
            }
            finally
            {
                _settling = false;
            }
        }

        private static void SettleOnce()
        {
            List<Activity> stack;
            lock (_lock) stack = _stack.ToList();
            var top = stack.LastOrDefault(a => !a.IsFinishing);

            foreach (var activity in stack)
            {
                if (activity != top && activity.State == ActivityState.Resumed)
                {
                    Run(activity, activity.PerformPause);
                    if (_dirty) return;
                }
            }

            foreach (var activity in stack.Where(a => a.IsFinishing && !a.ResultSent))
            {
                activity.ResultSent = true;
                var caller = activity.ResultTo;
                if (caller != null && activity.RequestCode >= 0 && caller.State != ActivityState.Destroyed)
                {
                    caller.PendingResults.Add(new PendingResult(activity.RequestCode, activity.ResultCode, activity.ResultData, activity.RequestFragment));
                }
            }

            if (top != null)
            {
                if (top.State == ActivityState.New)
                {
                    Run(top, () => top.PerformCreate(null));
                    if (_dirty || top.IsFinishing) { _dirty = true; return; }
                }
                if (top.State == ActivityState.Stopped)
                {
                    Run(top, top.PerformRestart);
                    if (_dirty) return;
                }
                else if (top.State == ActivityState.Created)
                {
                    Run(top, top.PerformStart);
                    if (_dirty) return;
                }
                while (top.PendingNewIntents.Count > 0)
                {
                    var intent = top.PendingNewIntents[0];
                    top.PendingNewIntents.RemoveAt(0);
                    Run(top, () => top.PerformNewIntent(intent));
                    if (_dirty) return;
                }
                while (top.PendingResults.Count > 0)
                {
                    var result = top.PendingResults[0];
                    top.PendingResults.RemoveAt(0);
                    Run(top, () => top.DispatchActivityResult(result));
                    if (_dirty) return;
                }
                if (top.State == ActivityState.Started || top.State == ActivityState.Paused)
                {
                    Run(top, top.PerformResume);
                    if (_dirty) return;
                }
                if (top.State == ActivityState.Resumed && top.OptionsMenu == null)
                {
                    Run(top, () => top.EnsureOptionsMenu());
                    if (_dirty) return;
                }
            }

            foreach (var activity in stack.AsEnumerable().Reverse())
            {
                if (activity == top) continue;
                if (activity.IsFinishing)
                {
                    if (activity.State == ActivityState.Resumed) Run(activity, activity.PerformPause);
                    if (activity.State == ActivityState.Started || activity.State == ActivityState.Paused) Run(activity, activity.PerformStop);
                    if (activity.State != ActivityState.New && activity.State != ActivityState.Destroyed) Run(activity, activity.PerformDestroy);
                    activity.State = ActivityState.Destroyed;
                    lock (_lock) _stack.Remove(activity);
                    if (_contextMenuActivity == activity) CloseContextMenu();
                    if (_dirty) return;
                }
                else if (activity.State == ActivityState.Started || activity.State == ActivityState.Paused)
                {
                    Run(activity, activity.PerformSaveState);
                    Run(activity, activity.PerformStop);
                    if (activity.NoHistory)
                    {
                        activity.IsFinishing = true;
                        _dirty = true;
                    }
                    if (_dirty) return;
                }
                else if (activity.NoHistory && activity.State != ActivityState.New)
                {
                    activity.IsFinishing = true;
                    _dirty = true;
                    return;
                }
            }
        }

        /// <summary>Runs a lifecycle step; an activity whose step throws is taken off the stack (its process would die) and the error goes on to the host.</summary>
        private static void Run(Activity activity, Action step)
        {
            try
            {
                step();
            }
            catch
            {
                Log.Error("AndroidRuntime", $"FATAL EXCEPTION in {activity.GetType().FullName} ({activity.State})");
                activity.IsFinishing = true;
                activity.State = ActivityState.Destroyed;
                lock (_lock) _stack.Remove(activity);
                DismissLeakedDialogs(activity);
                throw;
            }
        }

        // ----- what a person does -----

        /// <summary>
        /// Presses the back button: closes an open context menu, else cancels the top dialog if it is
        /// cancelable (a dialog that is not ignores back), else calls the current activity's OnBackPressed.
        /// </summary>
        public static void PressBack()
        {
            Enter();
            if (_contextMenu != null)
            {
                CloseContextMenu();
            }
            else if (LastDialog is Dialog dialog)
            {
                dialog.OnBackPressed();
            }
            else
            {
                Current?.OnBackPressed();
            }
            RunPending();
        }

        /// <summary>The current activity's options menu (built on first use).</summary>
        public static IMenu GetOptionsMenu()
        {
            Enter();
            var activity = Current ?? throw new InvalidOperationException("No activity is on screen.");
            var menu = activity.EnsureOptionsMenu();
            RunPending();
            return menu;
        }

        /// <summary>
        /// Picks an item of the current activity's options menu (Android.Resource.Id.Home for the
        /// action bar's home/up button). The item must be there, visible and enabled. Returns whether
        /// the activity (or one of its fragments) handled it.
        /// </summary>
        public static bool SelectMenuItem(int itemId)
        {
            Enter();
            var activity = Current ?? throw new InvalidOperationException("No activity is on screen.");
            IMenuItem item;
            if (itemId == Android.Resource.Id.Home)
            {
                item = new Menu(activity).Add(0, Android.Resource.Id.Home, 0, "Home");
            }
            else
            {
                var menu = activity.EnsureOptionsMenu();
                item = menu.FindItem(itemId) ?? throw new InvalidOperationException($"The options menu of {activity.GetType().Name} has no item 0x{itemId:x}.");
            }
            return Select(activity, item, WindowFeatures.OptionsPanel);
        }

        /// <summary>Picks the options menu item with the given title.</summary>
        public static bool SelectMenuItem(string title)
        {
            Enter();
            var activity = Current ?? throw new InvalidOperationException("No activity is on screen.");
            var menu = (Menu)activity.EnsureOptionsMenu();
            var item = menu.FindItemByTitle(title) ?? throw new InvalidOperationException($"The options menu of {activity.GetType().Name} has no item \"{title}\".");
            return Select(activity, item, WindowFeatures.OptionsPanel);
        }

        /// <summary>Presses the action bar's home/up button.</summary>
        public static bool PressHome() => SelectMenuItem(Android.Resource.Id.Home);

        private static bool Select(Activity activity, IMenuItem item, WindowFeatures feature)
        {
            if (!item.IsVisible) throw new InvalidOperationException($"Menu item \"{item.Title}\" is not visible.");
            if (!item.IsEnabled) throw new InvalidOperationException($"Menu item \"{item.Title}\" is not enabled.");
            Log.Info("Menu", $"{activity.GetType().Name}: \"{item.Title}\" selected");
            var handled = (item as MenuItem)?.RaiseMenuItemClick() == true || activity.OnMenuItemSelected((int)feature, item);
            RunPending();
            return handled;
        }

        /// <summary>
        /// Long-presses a view (item <paramref name="position"/> of a list or grid, or -1 for the view
        /// itself) to open the context menu registered for it; returns the menu, or null when the view
        /// has no context menu or it has no visible item.
        /// </summary>
        public static IContextMenu OpenContextMenu(View view, int position)
        {
            Enter();
            var listener = view.ContextMenuListener;
            if (listener == null) return null;
            IContextMenuContextMenuInfo info = null;
            if (view is AdapterView list && position >= 0)
            {
                info = new AdapterView.AdapterContextMenuInfo(list.GetItemView(position), position, list.GetItemIdAtPosition(position));
            }
            var activity = OwningActivity(view) ?? Current;
            var menu = new Menu(activity);
            listener.OnCreateContextMenu(menu, view, info);
            view.RaiseContextMenuCreated(menu, info);
            menu.SetMenuInfo(info);
            RunPending();
            if (!menu.HasVisibleItems) return null;
            _contextMenu = menu;
            _contextMenuActivity = activity;
            return menu;
        }

        /// <summary>Picks an item of the open context menu; returns whether it was handled.</summary>
        public static bool SelectContextMenuItem(int itemId)
        {
            Enter();
            var menu = _contextMenu ?? throw new InvalidOperationException("No context menu is open.");
            var activity = _contextMenuActivity;
            var item = menu.FindItem(itemId) ?? throw new InvalidOperationException($"The context menu has no item 0x{itemId:x}.");
            _contextMenu = null;
            _contextMenuActivity = null;
            var handled = Select(activity, item, WindowFeatures.ContextMenu);
            activity.OnContextMenuClosed(menu);
            RunPending();
            return handled;
        }

        public static void CloseContextMenu()
        {
            var menu = _contextMenu;
            var activity = _contextMenuActivity;
            _contextMenu = null;
            _contextMenuActivity = null;
            if (menu != null) activity?.OnContextMenuClosed(menu);
        }

        private static Activity OwningActivity(View view)
        {
            var root = view.RootView;
            lock (_lock) return _stack.LastOrDefault(a => a.Window.DecorView == root) ?? view.Context as Activity;
        }

        // ----- records -----

        internal static void RecordToast(Toast toast)
        {
            lock (_lock) _toasts.Add(toast.Text);
            Log.Info("Toast", toast.Text ?? string.Empty);
            ToastShown?.Invoke(null, toast.Text);
        }

        internal static void RecordBroadcast(Intent intent)
        {
            lock (_lock) _broadcasts.Add(intent);
            Log.Info("ActivityManager", "Broadcast " + intent);
        }

        internal static void DialogShown(Dialog dialog)
        {
            lock (_lock)
            {
                _dialogs.Remove(dialog);
                _dialogs.Add(dialog);
            }
            Log.Info("WindowManager", "Dialog shown: " + dialog);
        }

        internal static void DialogHidden(Dialog dialog)
        {
            lock (_lock) _dialogs.Remove(dialog);
        }

        internal static void DismissLeakedDialogs(Activity activity)
        {
            List<Dialog> leaked;
            lock (_lock) leaked = _dialogs.Where(d => d.OwnerActivity == activity).ToList();
            foreach (var dialog in leaked)
            {
                Log.Error("WindowManager", $"Activity {activity.GetType().FullName} has leaked window {dialog}");
                dialog.RemoveWindow();
            }
        }
    }

    public class ActivityNotFoundException : Java.Lang.RuntimeException
    {
        public ActivityNotFoundException() { }
        public ActivityNotFoundException(string message) : base(message) { }
    }
}
