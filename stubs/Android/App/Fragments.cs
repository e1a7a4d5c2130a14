// Stand-in for Android.App.Fragment, FragmentManager and FragmentTransaction (the framework fragments MvvmCross FullFragging uses) (Mono.Android is not on this machine).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.App
{
    internal enum FragmentState
    {
        Initializing = 0,
        Created = 1,
        ActivityCreated = 2,
        Started = 3,
        Resumed = 4,
    }

    /// <summary>
    /// A part of a screen. Added through a FragmentTransaction it gets OnAttach, OnCreate,
    /// OnCreateView (its view goes into the container view), OnViewCreated, OnActivityCreated,
    /// then OnStart/OnResume with its activity; removed it gets OnPause, OnStop, OnDestroyView,
    /// OnDestroy, OnDetach.
    /// </summary>
    [Register("android/app/Fragment")]
    public class Fragment : Java.Lang.Object, IOnCreateContextMenuListener
    {
        private bool _hasOptionsMenu;
        private FragmentManager _childFragmentManager;

        public Fragment()
        {
        }

        protected Fragment(IntPtr javaReference, JniHandleOwnership transfer)
        {
        }

        internal FragmentState State { get; set; } = FragmentState.Initializing;
        internal int ContainerId { get; set; }

        public Activity Activity { get; internal set; }
        public Context Context => Activity;
        public FragmentManager FragmentManager { get; internal set; }
        public Fragment ParentFragment { get; internal set; }
        public Bundle Arguments { get; set; }
        public string Tag { get; internal set; }
        public int Id => ContainerId;
        public View View { get; internal set; }
        public bool RetainInstance { get; set; }
        public bool IsHidden { get; internal set; }
        public bool IsDetached { get; internal set; }
        public bool IsRemoving { get; internal set; }
        public bool IsAdded => Activity != null && FragmentManager != null && FragmentManager.IsAdded(this);
        /// <summary>
        /// This stub always returns false, whereas Android returns true for a fragment inflated
        /// from a layout's fragment tag.
        /// </summary>
        public bool IsInLayout => false;
        public bool IsResumed => State == FragmentState.Resumed;
        public bool IsVisible => IsAdded && !IsHidden && View != null && View.Visibility == ViewStates.Visible;
        public bool UserVisibleHint { get; set; } = true;
        public bool MenuVisibility { get; private set; } = true;
        public Fragment TargetFragment { get; private set; }
        public int TargetRequestCode { get; private set; }

        public bool HasOptionsMenu
        {
            get => _hasOptionsMenu;
            set => SetHasOptionsMenu(value);
        }

        public Resources Resources => Activity?.Resources ?? throw new Java.Lang.IllegalStateException($"Fragment {this} not attached to Activity");

        public FragmentManager ChildFragmentManager => _childFragmentManager ?? (_childFragmentManager = new FragmentManager(Activity, this));

        public string GetString(int resId) => Resources.GetString(resId);

        public string GetString(int resId, params Java.Lang.Object[] formatArgs) => Resources.GetString(resId, formatArgs);

        public Java.Lang.ICharSequence GetText(int resId) => Resources.GetText(resId);

        public void SetHasOptionsMenu(bool hasMenu)
        {
            if (_hasOptionsMenu == hasMenu) return;
            _hasOptionsMenu = hasMenu;
            if (IsAdded && !IsHidden && Activity.OptionsMenu != null) Activity.InvalidateOptionsMenu();
        }

        public void SetMenuVisibility(bool menuVisible) => MenuVisibility = menuVisible;

        public void SetTargetFragment(Fragment fragment, int requestCode)
        {
            TargetFragment = fragment;
            TargetRequestCode = requestCode;
        }

        public static Fragment Instantiate(Context context, string fname) => Instantiate(context, fname, null);

        /// <summary>
        /// This stub looks up fname as a .NET type name across the loaded assemblies and calls its
        /// parameterless constructor, whereas Android loads a Java class by name.
        /// </summary>
        public static Fragment Instantiate(Context context, string fname, Bundle args)
        {
            var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(fname, false)).FirstOrDefault(t => t != null)
                ?? throw new InstantiationException($"Unable to instantiate fragment {fname}: make sure class name exists");
            var fragment = (Fragment)Activator.CreateInstance(type);
            fragment.Arguments = args;
            return fragment;
        }

        public void StartActivity(Intent intent) => (Activity ?? throw new Java.Lang.IllegalStateException($"Fragment {this} not attached to Activity")).StartActivity(intent);

        public void StartActivityForResult(Intent intent, int requestCode)
        {
            (Activity ?? throw new Java.Lang.IllegalStateException($"Fragment {this} not attached to Activity")).StartActivityFromFragment(this, intent, requestCode);
        }

        public void RegisterForContextMenu(View view) => view.SetOnCreateContextMenuListener(this);

        public void UnregisterForContextMenu(View view) => view.SetOnCreateContextMenuListener(null);

        public virtual void OnAttach(Activity activity) { }
        public virtual void OnAttach(Context context) { }
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
        public virtual void OnActivityCreated(Bundle savedInstanceState) { }
        public virtual void OnViewStateRestored(Bundle savedInstanceState) { }
        public virtual void OnStart() { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnStop() { }
        public virtual void OnDestroyView() { }
        public virtual void OnDestroy() { }
        public virtual void OnDetach() { }
        public virtual void OnSaveInstanceState(Bundle outState) { }
        public virtual void OnHiddenChanged(bool hidden) { }
        public virtual void OnLowMemory() { }
        public virtual void OnConfigurationChanged(Configuration newConfig) { }
        public virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults) { }
        public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater) { }
        public virtual void OnPrepareOptionsMenu(IMenu menu) { }
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        public virtual void OnOptionsMenuClosed(IMenu menu) { }
        public virtual void OnDestroyOptionsMenu() { }
        public virtual void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo) { }
        public virtual bool OnContextItemSelected(IMenuItem item) => false;
        public virtual void OnInflate(Activity activity, IAttributeSet attrs, Bundle savedInstanceState) { }

        /// <summary>Makes the view (DialogFragment puts it into its dialog instead).</summary>
        internal virtual View PerformCreateView(LayoutInflater inflater, ViewGroup container)
        {
            return OnCreateView(inflater, container, null);
        }

        internal virtual void PerformStart()
        {
            OnStart();
            State = FragmentState.Started;
            _childFragmentManager?.DispatchStart();
        }

        internal virtual void PerformStop()
        {
            _childFragmentManager?.DispatchStop();
            OnStop();
            State = FragmentState.ActivityCreated;
        }

        internal void PerformResume()
        {
            OnResume();
            State = FragmentState.Resumed;
            _childFragmentManager?.DispatchResume();
        }

        internal void PerformPause()
        {
            _childFragmentManager?.DispatchPause();
            OnPause();
            State = FragmentState.Started;
        }

        internal void PerformDestroyChildren()
        {
            _childFragmentManager?.DispatchDestroy();
            _childFragmentManager = null;
        }

        public override string ToString() => GetType().Name + "{" + (Tag != null ? " " + Tag : string.Empty) + (ContainerId != 0 ? $" id=0x{ContainerId:x}" : string.Empty) + "}";

        public class InstantiationException : Java.Lang.RuntimeException
        {
            public InstantiationException(string message) : base(message) { }
        }
    }

    /// <summary>The fragments of an activity (or of a fragment, for child fragments).</summary>
    [Register("android/app/FragmentManager")]
    public class FragmentManager : Java.Lang.Object
    {
        private readonly Activity _activity;
        private readonly Fragment _parent;
        private readonly List<Fragment> _added = new List<Fragment>();
        private readonly List<FragmentTransaction> _pending = new List<FragmentTransaction>();
        private readonly List<FragmentTransaction> _backStack = new List<FragmentTransaction>();
        private bool _executing;

        internal FragmentManager(Activity activity, Fragment parent = null)
        {
            _activity = activity;
            _parent = parent;
        }

        public IList<Fragment> Fragments => _added.ToList();

        public int BackStackEntryCount => _backStack.Count;

        public bool IsDestroyed => _activity?.IsDestroyed ?? true;

        public event EventHandler BackStackChanged;

        internal bool IsAdded(Fragment fragment) => _added.Contains(fragment);

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

        public Fragment FindFragmentById(int id) => _added.LastOrDefault(f => f.ContainerId == id) ?? _added.LastOrDefault(f => f.View != null && f.View.Id == id);

        public Fragment FindFragmentByTag(string tag) => tag == null ? null : _added.LastOrDefault(f => f.Tag == tag);

        internal void Enqueue(FragmentTransaction transaction)
        {
            _pending.Add(transaction);
            // Once the host is ready, this stub runs the transaction synchronously inside Commit,
            // whereas Android always schedules committed transactions to run later on the main
            // thread.
            var ready = _parent == null ? _activity.CreateDone : _parent.View != null;
            if (ready && !_executing)
            {
                ExecutePendingTransactions();
            }
        }

        /// <summary>Runs the committed transactions now.</summary>
        public bool ExecutePendingTransactions()
        {
            // On re-entry this stub returns false, whereas Android throws IllegalStateException
            // for a recursive call to executePendingTransactions.
            if (_executing) return false;
            var any = false;
            _executing = true;
            try
            {
                while (_pending.Count > 0)
                {
                    var transaction = _pending[0];
                    _pending.RemoveAt(0);
                    transaction.Run(false);
                    if (transaction.BackStackName != null || transaction.AddedToBackStack)
                    {
                        _backStack.Add(transaction);
                        BackStackChanged?.Invoke(this, EventArgs.Empty);
                    }
                    any = true;
                }
            }
            finally
            {
                _executing = false;
            }
            return any;
        }

        public void PopBackStack()
        {
            ActivityHost.Post(() => PopBackStackImmediate());
        }

        public bool PopBackStackImmediate()
        {
            ExecutePendingTransactions();
            if (_backStack.Count == 0) return false;
            var last = _backStack[_backStack.Count - 1];
            _backStack.RemoveAt(_backStack.Count - 1);
            last.Run(true);
            BackStackChanged?.Invoke(this, EventArgs.Empty);
            return true;
        }

        private ViewGroup FindContainer(int containerId)
        {
            if (containerId == 0) return null;
            var view = _parent != null ? _parent.View?.FindViewById(containerId) : _activity.FindViewById(containerId);
            if (view is ViewGroup group) return group;
            var name = AppState.Current.Table.TryGetName(containerId, out _, out var n) ? n : "unknown";
            throw new Java.Lang.IllegalArgumentException($"No view found for id 0x{containerId:x} ({name}) for fragment");
        }

        private FragmentState ActivityLevel()
        {
            if (_parent != null) return _parent.State;
            switch (_activity.State)
            {
                case ActivityState.Resumed: return FragmentState.Resumed;
                case ActivityState.Started:
                case ActivityState.Paused: return FragmentState.Started;
                default: return FragmentState.ActivityCreated;
            }
        }

        internal void AddFragment(Fragment fragment, int containerId, string tag)
        {
            if (_added.Contains(fragment))
            {
                throw new Java.Lang.IllegalStateException($"Fragment already added: {fragment}");
            }
            fragment.FragmentManager = this;
            fragment.ParentFragment = _parent;
            fragment.Activity = _activity;
            fragment.ContainerId = containerId;
            fragment.Tag = tag ?? fragment.Tag;
            fragment.IsRemoving = false;
            fragment.IsDetached = false;
            _added.Add(fragment);
            if (fragment.State == FragmentState.Initializing)
            {
                fragment.OnAttach(_activity);
                fragment.OnAttach((Context)_activity);
                _activity.OnAttachFragment(fragment);
                // This stub passes a null Bundle to OnCreate and every later lifecycle callback,
                // and never calls OnSaveInstanceState, whereas Android passes the saved state when
                // it recreates a fragment.
                fragment.OnCreate(null);
                fragment.State = FragmentState.Created;
            }
            CreateView(fragment);
            var level = ActivityLevel();
            if (level >= FragmentState.Started) fragment.PerformStart();
            if (level >= FragmentState.Resumed) fragment.PerformResume();
            if (fragment.HasOptionsMenu && _activity.OptionsMenu != null) _activity.InvalidateOptionsMenu();
        }

        private void CreateView(Fragment fragment)
        {
            var container = FindContainer(fragment.ContainerId);
            var inflater = _activity.LayoutInflater;
            var view = fragment.PerformCreateView(inflater, container);
            fragment.View = view;
            if (view != null)
            {
                if (view.Parent is ViewGroup oldParent) oldParent.RemoveView(view);
                container?.AddView(view);
                if (fragment.IsHidden) view.Visibility = ViewStates.Gone;
                fragment.OnViewCreated(view, null);
            }
            fragment.OnActivityCreated(null);
            fragment.OnViewStateRestored(null);
            fragment.State = FragmentState.ActivityCreated;
        }

        private void DestroyView(Fragment fragment)
        {
            if (fragment.State == FragmentState.Resumed) fragment.PerformPause();
            if (fragment.State == FragmentState.Started) fragment.PerformStop();
            fragment.OnDestroyView();
            if (fragment.View?.Parent is ViewGroup parent) parent.RemoveView(fragment.View);
            fragment.View = null;
            fragment.State = FragmentState.Created;
        }

        internal void RemoveFragment(Fragment fragment)
        {
            if (!_added.Contains(fragment)) return;
            fragment.IsRemoving = true;
            DestroyView(fragment);
            fragment.PerformDestroyChildren();
            fragment.OnDestroy();
            fragment.OnDetach();
            fragment.State = FragmentState.Initializing;
            _added.Remove(fragment);
            fragment.Activity = null;
            fragment.FragmentManager = null;
            if (fragment.HasOptionsMenu && _activity.OptionsMenu != null) _activity.InvalidateOptionsMenu();
        }

        internal void ReplaceFragment(Fragment fragment, int containerId, string tag)
        {
            foreach (var old in _added.Where(f => f.ContainerId == containerId && f != fragment).ToList())
            {
                RemoveFragment(old);
            }
            if (!_added.Contains(fragment)) AddFragment(fragment, containerId, tag);
        }

        internal void HideFragment(Fragment fragment, bool hide)
        {
            if (fragment.IsHidden == hide) return;
            fragment.IsHidden = hide;
            if (fragment.View != null) fragment.View.Visibility = hide ? ViewStates.Gone : ViewStates.Visible;
            fragment.OnHiddenChanged(hide);
            if (fragment.HasOptionsMenu && _activity.OptionsMenu != null) _activity.InvalidateOptionsMenu();
        }

        internal void DetachFragment(Fragment fragment)
        {
            if (fragment.IsDetached) return;
            fragment.IsDetached = true;
            if (_added.Contains(fragment)) DestroyView(fragment);
        }

        internal void AttachFragment(Fragment fragment)
        {
            if (!fragment.IsDetached) return;
            fragment.IsDetached = false;
            if (_added.Contains(fragment))
            {
                CreateView(fragment);
                var level = ActivityLevel();
                if (level >= FragmentState.Started) fragment.PerformStart();
                if (level >= FragmentState.Resumed) fragment.PerformResume();
            }
        }

        private IEnumerable<Fragment> Live => _added.Where(f => !f.IsDetached).ToList();

        internal void DispatchStart()
        {
            ExecutePendingTransactions();
            foreach (var f in Live) if (f.State == FragmentState.ActivityCreated) f.PerformStart();
        }

        internal void DispatchResume()
        {
            ExecutePendingTransactions();
            foreach (var f in Live) if (f.State == FragmentState.Started) f.PerformResume();
        }

        internal void DispatchPause()
        {
            foreach (var f in Live) if (f.State == FragmentState.Resumed) f.PerformPause();
        }

        internal void DispatchStop()
        {
            foreach (var f in Live) if (f.State == FragmentState.Started) f.PerformStop();
        }

        internal void DispatchDestroy()
        {
            foreach (var f in _added.ToList())
            {
                if (!f.IsDetached) DestroyView(f);
                f.PerformDestroyChildren();
                f.OnDestroy();
                f.OnDetach();
                f.State = FragmentState.Initializing;
                f.Activity = null;
            }
            _added.Clear();
            _pending.Clear();
        }

        private IEnumerable<Fragment> MenuFragments => Live.Where(f => !f.IsHidden && f.HasOptionsMenu && f.MenuVisibility);

        internal void DispatchCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            foreach (var f in MenuFragments) f.OnCreateOptionsMenu(menu, inflater);
        }

        internal void DispatchPrepareOptionsMenu(IMenu menu)
        {
            foreach (var f in MenuFragments) f.OnPrepareOptionsMenu(menu);
        }

        internal bool DispatchOptionsItemSelected(IMenuItem item)
        {
            foreach (var f in MenuFragments)
            {
                if (f.OnOptionsItemSelected(item)) return true;
            }
            return false;
        }

        internal bool DispatchContextItemSelected(IMenuItem item)
        {
            foreach (var f in Live.Where(f => !f.IsHidden && f.UserVisibleHint))
            {
                if (f.OnContextItemSelected(item)) return true;
            }
            return false;
        }
    }

    [Flags]
    public enum FragmentTransit
    {
        None = 0,
        EnterMask = 4096,
        ExitMask = 8192,
        FragmentOpen = 4097,
        FragmentClose = 8194,
        FragmentFade = 4099,
    }

    /// <summary>A set of fragment operations, run on Commit (at once once the activity's OnCreate is over, else right after it).</summary>
    [Register("android/app/FragmentTransaction")]
    public class FragmentTransaction : Java.Lang.Object
    {
        private enum Op { Add, Replace, Remove, Hide, Show, Detach, Attach }

        private readonly FragmentManager _manager;
        private readonly List<(Op Op, Fragment Fragment, int ContainerId, string Tag)> _ops = new List<(Op, Fragment, int, string)>();
        private readonly List<Fragment> _removedByReplace = new List<Fragment>();
        private bool _committed;

        internal FragmentTransaction(FragmentManager manager)
        {
            _manager = manager;
        }

        internal string BackStackName { get; private set; }
        internal bool AddedToBackStack { get; private set; }

        public bool IsEmpty => _ops.Count == 0;

        public FragmentTransaction Add(Fragment fragment, string tag) => Record(Op.Add, fragment, 0, tag);
        public FragmentTransaction Add(int containerViewId, Fragment fragment) => Record(Op.Add, fragment, containerViewId, null);
        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag) => Record(Op.Add, fragment, containerViewId, tag);
        public FragmentTransaction Replace(int containerViewId, Fragment fragment) => Record(Op.Replace, fragment, containerViewId, null);
        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag) => Record(Op.Replace, fragment, containerViewId, tag);
        public FragmentTransaction Remove(Fragment fragment) => Record(Op.Remove, fragment, 0, null);
        public FragmentTransaction Hide(Fragment fragment) => Record(Op.Hide, fragment, 0, null);
        public FragmentTransaction Show(Fragment fragment) => Record(Op.Show, fragment, 0, null);
        public FragmentTransaction Detach(Fragment fragment) => Record(Op.Detach, fragment, 0, null);
        public FragmentTransaction Attach(Fragment fragment) => Record(Op.Attach, fragment, 0, null);

        public FragmentTransaction AddToBackStack(string name)
        {
            AddedToBackStack = true;
            BackStackName = name;
            return this;
        }

        /// <summary>
        /// This stub ignores the call, whereas Android throws IllegalStateException if
        /// AddToBackStack was already called, and afterwards makes AddToBackStack throw.
        /// </summary>
        public FragmentTransaction DisallowAddToBackStack() => this;
        /// <summary>
        /// This stub ignores the transition, custom animations and breadcrumb text, whereas Android
        /// plays the animations and keeps the breadcrumb title on the back stack entry.
        /// </summary>
        public FragmentTransaction SetTransition(FragmentTransit transit) => this;
        public FragmentTransaction SetTransition(int transit) => this;
        public FragmentTransaction SetCustomAnimations(int enter, int exit) => this;
        public FragmentTransaction SetCustomAnimations(int enter, int exit, int popEnter, int popExit) => this;
        public FragmentTransaction SetBreadCrumbTitle(string text) => this;

        private FragmentTransaction Record(Op op, Fragment fragment, int containerId, string tag)
        {
            if (fragment == null) throw new ArgumentNullException(nameof(fragment));
            _ops.Add((op, fragment, containerId, tag));
            return this;
        }

        /// <summary>
        /// This stub always returns 0 and never checks for saved state, whereas Android returns the
        /// back stack entry id, or a negative number when not added to the back stack, and throws
        /// after the activity's state is saved.
        /// </summary>
        public int Commit()
        {
            if (_committed) throw new Java.Lang.IllegalStateException("commit already called");
            _committed = true;
            _manager.Enqueue(this);
            return 0;
        }

        /// <summary>
        /// This stub just forwards to Commit, whereas Android differs from Commit by skipping the
        /// saved-state check.
        /// </summary>
        public int CommitAllowingStateLoss() => Commit();

        /// <summary>
        /// This stub runs every pending transaction, not only this one, and allows AddToBackStack,
        /// whereas Android's commitNow runs only this transaction and throws if it was added to the
        /// back stack.
        /// </summary>
        public void CommitNow()
        {
            Commit();
            _manager.ExecutePendingTransactions();
        }

        internal void Run(bool reverse)
        {
            if (!reverse)
            {
                foreach (var (op, fragment, containerId, tag) in _ops)
                {
                    switch (op)
                    {
                        case Op.Add: _manager.AddFragment(fragment, containerId, tag); break;
                        case Op.Replace:
                            _removedByReplace.AddRange(_manager.Fragments.Where(f => f.ContainerId == containerId && f != fragment));
                            _manager.ReplaceFragment(fragment, containerId, tag);
                            break;
                        case Op.Remove: _manager.RemoveFragment(fragment); break;
                        case Op.Hide: _manager.HideFragment(fragment, true); break;
                        case Op.Show: _manager.HideFragment(fragment, false); break;
                        case Op.Detach: _manager.DetachFragment(fragment); break;
                        case Op.Attach: _manager.AttachFragment(fragment); break;
                    }
                }
                return;
            }
            for (var i = _ops.Count - 1; i >= 0; i--)
            {
                var (op, fragment, containerId, tag) = _ops[i];
                switch (op)
                {
                    case Op.Add: _manager.RemoveFragment(fragment); break;
                    case Op.Replace:
                        _manager.RemoveFragment(fragment);
                        foreach (var old in _removedByReplace) _manager.AddFragment(old, old.ContainerId == 0 ? containerId : old.ContainerId, old.Tag);
                        break;
                    case Op.Remove: _manager.AddFragment(fragment, fragment.ContainerId, fragment.Tag); break;
                    case Op.Hide: _manager.HideFragment(fragment, false); break;
                    case Op.Show: _manager.HideFragment(fragment, true); break;
                    case Op.Detach: _manager.AttachFragment(fragment); break;
                    case Op.Attach: _manager.DetachFragment(fragment); break;
                }
            }
        }
    }
}
