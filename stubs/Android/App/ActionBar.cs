// Stand-in for Android.App.ActionBar with navigation tabs (TabSelected/TabUnselected/TabReselected and their fragment transaction) (Mono.Android is not on this machine).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    public enum ActionBarNavigationMode
    {
        Standard = 0,
        List = 1,
        Tabs = 2,
    }

    [Flags]
    public enum ActionBarDisplayOptions
    {
        UseLogo = 1,
        ShowHome = 2,
        HomeAsUp = 4,
        ShowTitle = 8,
        ShowCustom = 16,
    }

    /// <summary>
    /// The action bar of an activity. Tabs behave as on a device: the first tab added is selected;
    /// selecting raises TabSelected with a fragment transaction that is committed afterwards; while
    /// the navigation mode is not Tabs a selection is only remembered and happens when it becomes Tabs.
    /// </summary>
    [Register("android/app/ActionBar")]
    public class ActionBar : Java.Lang.Object
    {
        private readonly Activity _activity;
        private readonly List<Tab> _tabs = new List<Tab>();
        private ActionBarNavigationMode _mode;
        private Tab _selected;
        private int _savedTabPosition = -1;

        internal ActionBar(Activity activity)
        {
            _activity = activity;
        }

        public ActionBarDisplayOptions DisplayOptions { get; set; } = ActionBarDisplayOptions.ShowHome | ActionBarDisplayOptions.ShowTitle;
        public bool DisplayHomeAsUp => DisplayOptions.HasFlag(ActionBarDisplayOptions.HomeAsUp);
        public bool IsShowing { get; private set; } = true;
        public string Subtitle { get; set; }
        public View CustomView { get; private set; }
        /// <summary>
        /// This stub always returns 56. On Android, Height is the bar's actual height in pixels.
        /// </summary>
        public int Height => 56;
        public float Elevation { get; set; }

        public string Title
        {
            get => _activity.Title;
            set => _activity.Title = value;
        }

        public IReadOnlyList<Tab> Tabs => _tabs.ToList();
        public int TabCount => _tabs.Count;
        public int NavigationItemCount => _mode == ActionBarNavigationMode.Tabs ? _tabs.Count : 0;
        public Tab SelectedTab => _selected;
        public int SelectedNavigationIndex => _mode == ActionBarNavigationMode.Tabs && _selected != null ? _selected.Position : -1;

        public ActionBarNavigationMode NavigationMode
        {
            get => _mode;
            set
            {
                if (_mode == value) return;
                if (_mode == ActionBarNavigationMode.Tabs)
                {
                    _savedTabPosition = SelectedNavigationIndex;
                    SelectTab(null);
                }
                _mode = value;
                if (_mode == ActionBarNavigationMode.Tabs && _savedTabPosition != -1)
                {
                    var position = _savedTabPosition;
                    _savedTabPosition = -1;
                    SetSelectedNavigationItem(position);
                }
            }
        }

        public Tab NewTab() => new Tab(this);

        public void AddTab(Tab tab) => AddTab(tab, _tabs.Count == 0);

        public void AddTab(Tab tab, bool setSelected) => AddTab(tab, _tabs.Count, setSelected);

        public void AddTab(Tab tab, int position) => AddTab(tab, position, _tabs.Count == 0);

        public void AddTab(Tab tab, int position, bool setSelected)
        {
            _tabs.Insert(position, tab);
            Renumber();
            if (setSelected) SelectTab(tab);
        }

        public void RemoveTab(Tab tab) => RemoveTabAt(tab.Position);

        public void RemoveTabAt(int position)
        {
            if (_tabs.Count == 0) return;
            var selectedPosition = _selected?.Position ?? _savedTabPosition;
            var removed = _tabs[position];
            _tabs.RemoveAt(position);
            removed.Position = -1;
            Renumber();
            if (selectedPosition == position)
            {
                SelectTab(_tabs.Count == 0 ? null : _tabs[Math.Max(0, position - 1)]);
            }
        }

        public void RemoveAllTabs()
        {
            if (_selected != null) SelectTab(null);
            foreach (var tab in _tabs) tab.Position = -1;
            _tabs.Clear();
            _savedTabPosition = -1;
        }

        public Tab GetTabAt(int index) => _tabs[index];

        public void SelectTab(Tab tab)
        {
            if (_mode != ActionBarNavigationMode.Tabs)
            {
                _savedTabPosition = tab?.Position ?? -1;
                return;
            }
            var transaction = _activity.FragmentManager.BeginTransaction().DisallowAddToBackStack();
            if (_selected == tab)
            {
                _selected?.RaiseReselected(transaction);
            }
            else
            {
                var old = _selected;
                _selected = tab;
                old?.RaiseUnselected(transaction);
                tab?.RaiseSelected(transaction);
            }
            if (!transaction.IsEmpty) transaction.Commit();
        }

        public void SetSelectedNavigationItem(int position)
        {
            if (_mode == ActionBarNavigationMode.Tabs) SelectTab(_tabs[position]);
        }

        private void Renumber()
        {
            for (var i = 0; i < _tabs.Count; i++) _tabs[i].Position = i;
        }

        private void Option(ActionBarDisplayOptions option, bool on) => DisplayOptions = on ? DisplayOptions | option : DisplayOptions & ~option;

        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) => Option(ActionBarDisplayOptions.HomeAsUp, showHomeAsUp);
        public void SetDisplayShowHomeEnabled(bool showHome) => Option(ActionBarDisplayOptions.ShowHome, showHome);
        public void SetDisplayShowTitleEnabled(bool showTitle) => Option(ActionBarDisplayOptions.ShowTitle, showTitle);
        public void SetDisplayShowCustomEnabled(bool showCustom) => Option(ActionBarDisplayOptions.ShowCustom, showCustom);
        public void SetDisplayUseLogoEnabled(bool useLogo) => Option(ActionBarDisplayOptions.UseLogo, useLogo);
        /// <summary>
        /// This does nothing in the stub, whereas on Android it sets whether the home button can be
        /// clicked.
        /// </summary>
        public void SetHomeButtonEnabled(bool enabled) { }
        /// <summary>
        /// The icon, logo and background setters ignore their arguments in this stub, so nothing
        /// changes. On Android they change what the bar draws.
        /// </summary>
        public void SetIcon(int resId) { }
        public void SetIcon(Drawable icon) { }
        public void SetLogo(int resId) { }
        public void SetTitle(int resId) => Title = _activity.GetString(resId);
        public void SetTitle(string title) => Title = title;
        public void SetSubtitle(string subtitle) => Subtitle = subtitle;
        public void SetCustomView(View view) => CustomView = view;
        public void SetCustomView(int resId) => CustomView = _activity.LayoutInflater.Inflate(resId, null);
        public void SetBackgroundDrawable(Drawable d) { }
        public void Show() => IsShowing = true;
        public void Hide() => IsShowing = false;

        public interface ITabListener
        {
            void OnTabSelected(Tab tab, FragmentTransaction ft);
            void OnTabUnselected(Tab tab, FragmentTransaction ft);
            void OnTabReselected(Tab tab, FragmentTransaction ft);
        }

        public class TabEventArgs : EventArgs
        {
            public TabEventArgs(FragmentTransaction ft)
            {
                FragmentTransaction = ft;
            }

            public FragmentTransaction FragmentTransaction { get; }
        }

        [Register("android/app/ActionBar$Tab")]
        public class Tab : Java.Lang.Object
        {
            private readonly ActionBar _bar;
            private ITabListener _listener;

            internal Tab(ActionBar bar)
            {
                _bar = bar;
            }

            public int Position { get; internal set; } = -1;
            public string Text { get; private set; }
            public Java.Lang.ICharSequence TextFormatted => Text == null ? null : new Java.Lang.String(Text);
            public int IconId { get; private set; }
            public Java.Lang.Object Tag { get; private set; }
            public View CustomView { get; private set; }
            public string ContentDescription { get; private set; }

            public event EventHandler<TabEventArgs> TabSelected;
            public event EventHandler<TabEventArgs> TabUnselected;
            public event EventHandler<TabEventArgs> TabReselected;

            public Tab SetText(string text) { Text = text; return this; }
            public Tab SetText(int resId) { Text = _bar._activity.GetString(resId); return this; }
            public Tab SetText(Java.Lang.ICharSequence text) { Text = text?.ToString(); return this; }
            public Tab SetIcon(int resId) { IconId = resId; return this; }
            /// <summary>
            /// This keeps only the drawable's ResourceId, or 0 for null, whereas an Android tab
            /// keeps the drawable itself.
            /// </summary>
            public Tab SetIcon(Drawable icon) { IconId = icon?.ResourceId ?? 0; return this; }
            public Tab SetTag(Java.Lang.Object tag) { Tag = tag; return this; }
            public Tab SetCustomView(View view) { CustomView = view; return this; }
            public Tab SetCustomView(int layoutResId) { CustomView = _bar._activity.LayoutInflater.Inflate(layoutResId, null); return this; }
            public Tab SetContentDescription(string description) { ContentDescription = description; return this; }
            public Tab SetTabListener(ITabListener listener) { _listener = listener; return this; }

            /// <summary>Selects this tab (as tapping it does).</summary>
            public void Select() => _bar.SelectTab(this);

            internal void RaiseSelected(FragmentTransaction ft)
            {
                _listener?.OnTabSelected(this, ft);
                TabSelected?.Invoke(this, new TabEventArgs(ft));
            }

            internal void RaiseUnselected(FragmentTransaction ft)
            {
                _listener?.OnTabUnselected(this, ft);
                TabUnselected?.Invoke(this, new TabEventArgs(ft));
            }

            internal void RaiseReselected(FragmentTransaction ft)
            {
                _listener?.OnTabReselected(this, ft);
                TabReselected?.Invoke(this, new TabEventArgs(ft));
            }

            public override string ToString() => "Tab{" + Text + "}";
        }
    }
}
