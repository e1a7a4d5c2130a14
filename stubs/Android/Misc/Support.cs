// Stand-in for Android.Support.V4 (ContextCompat, ActivityCompat, FileProvider, ViewPager, PagerAdapter) (Mono.Android is not on this machine).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Database;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        public static Permission CheckSelfPermission(Context context, string permission) => context.CheckSelfPermission(permission);
        public static Android.Graphics.Color GetColor(Context context, int id) => context.Resources.GetColor(id);
        public static Android.Graphics.Drawables.Drawable GetDrawable(Context context, int id) => context.Resources.GetDrawable(id);
        /// <summary>
        /// A single-element array here; Android returns one directory per storage volume.
        /// </summary>
        public static Java.IO.File[] GetExternalFilesDirs(Context context, string type) => new[] { context.GetExternalFilesDir(type) };
    }

    /// <summary>Shares app files by content URI: content://&lt;authority&gt;/root/&lt;absolute path&gt; (Android.Net.Uri.ToFilePath maps it back).</summary>
    public class FileProvider : Java.Lang.Object
    {
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
        {
            // Only an empty authority is rejected; Android also throws IllegalArgumentException
            // when the file lies outside the paths configured in the provider's meta-data.
            if (string.IsNullOrEmpty(authority)) throw new Java.Lang.IllegalArgumentException("Couldn't find meta-data for provider with authority " + authority);
            return Android.Net.Uri.Parse("content://" + authority + "/" + Android.Net.Uri.FileProviderRoot + Android.Net.Uri.Encode(file.AbsolutePath));
        }
    }
}

namespace Android.Support.V4.App
{
    public static class ActivityCompat
    {
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode) => activity.RequestPermissions(permissions, requestCode);
        /// <summary>
        /// Always false in this stub; Android returns true after the user has denied the permission
        /// without asking not to be asked again.
        /// </summary>
        public static bool ShouldShowRequestPermissionRationale(Activity activity, string permission) => false;
        public static Permission CheckSelfPermission(Context context, string permission) => context.CheckSelfPermission(permission);
        public static void InvalidateOptionsMenu(Activity activity) => activity.InvalidateOptionsMenu();
    }
}

namespace Android.Support.V4.View
{
    /// <summary>
    /// Supplies the pages of a ViewPager. InstantiateItem adds a page's view to the container and
    /// returns the page's key object; IsViewFromObject tells which view belongs to a key.
    /// </summary>
    [Register("android/support/v4/view/PagerAdapter")]
    public abstract class PagerAdapter : Java.Lang.Object
    {
        public const int PositionUnchanged = -1;
        public const int PositionNone = -2;

        private readonly List<DataSetObserver> _observers = new List<DataSetObserver>();

        protected PagerAdapter()
        {
        }

        protected PagerAdapter(IntPtr javaReference, JniHandleOwnership transfer)
        {
        }

        public abstract int Count { get; }

        public abstract bool IsViewFromObject(Android.Views.View view, Java.Lang.Object @object);

        public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position) => InstantiateItem((Android.Views.View)container, position);

        [Obsolete("deprecated")]
        public virtual Java.Lang.Object InstantiateItem(Android.Views.View container, int position)
        {
            // Android throws UnsupportedOperationException here; this plain RuntimeException is
            // not one.
            throw new Java.Lang.RuntimeException("Stub! PagerAdapter.InstantiateItem must be overridden");
        }

        public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object) => DestroyItem((Android.Views.View)container, position, @object);

        [Obsolete("deprecated")]
        public virtual void DestroyItem(Android.Views.View container, int position, Java.Lang.Object @object)
        {
            throw new Java.Lang.RuntimeException("Stub! PagerAdapter.DestroyItem must be overridden");
        }

        public virtual int GetItemPosition(Java.Lang.Object @object) => PositionUnchanged;
        public virtual void StartUpdate(ViewGroup container) { }
        public virtual void FinishUpdate(ViewGroup container) { }
        public virtual void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object @object) { }
        public virtual float GetPageWidth(int position) => 1f;
        public virtual Java.Lang.ICharSequence GetPageTitleFormatted(int position) => null;
        public string GetPageTitle(int position) => GetPageTitleFormatted(position)?.ToString();

        public virtual void NotifyDataSetChanged()
        {
            foreach (var observer in _observers.ToList()) observer.OnChanged();
        }

        public virtual void RegisterDataSetObserver(DataSetObserver observer)
        {
            // A repeated registration is ignored here; Android throws IllegalStateException for
            // it, and for unregistering an observer that is not registered.
            if (!_observers.Contains(observer)) _observers.Add(observer);
        }

        public virtual void UnregisterDataSetObserver(DataSetObserver observer) => _observers.Remove(observer);
    }

    /// <summary>
    /// Pages through its adapter's pages. Every page is made when the adapter is set (and kept in
    /// step on NotifyDataSetChanged), so every page's views can be found. Setting CurrentItem raises
    /// PageSelected and PageScrolled (offset 0) for the new page.
    /// </summary>
    [Register("android/support/v4/view/ViewPager")]
    public class ViewPager : ViewGroup
    {
        private readonly List<(int Position, Java.Lang.Object Key)> _items = new List<(int, Java.Lang.Object)>();
        private readonly List<IOnPageChangeListener> _listeners = new List<IOnPageChangeListener>();
        private readonly PagerObserver _observer;
        private PagerAdapter _adapter;
        private int _current;

        public ViewPager(Context context) : base(context) { _observer = new PagerObserver(this); }
        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { _observer = new PagerObserver(this); }
        protected ViewPager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { _observer = new PagerObserver(this); }

        public event EventHandler<PageScrolledEventArgs> PageScrolled;
        public event EventHandler<PageSelectedEventArgs> PageSelected;
        public event EventHandler<PageScrollStateChangedEventArgs> PageScrollStateChanged;

        /// <summary>
        /// Stored but unused, since every page is kept alive; Android's clamping of values below 1
        /// up to 1 is not done.
        /// </summary>
        public int OffscreenPageLimit { get; set; } = 1;
        public int PageMargin { get; set; }

        public PagerAdapter Adapter
        {
            get => _adapter;
            set
            {
                if (_adapter != null)
                {
                    _adapter.UnregisterDataSetObserver(_observer);
                    _adapter.StartUpdate(this);
                    foreach (var (position, key) in _items.ToList()) _adapter.DestroyItem(this, position, key);
                    _adapter.FinishUpdate(this);
                    _items.Clear();
                    RemoveAllViews();
                }
                _adapter = value;
                _current = 0;
                if (_adapter != null)
                {
                    _adapter.RegisterDataSetObserver(_observer);
                    Populate();
                }
            }
        }

        public int CurrentItem
        {
            get => _current;
            set => SetCurrentItem(value, true);
        }

        /// <summary>The key object of each page, by position (a host-side convenience).</summary>
        public IReadOnlyList<Java.Lang.Object> PageKeys => _items.OrderBy(i => i.Position).Select(i => i.Key).ToList();

        /// <summary>The view of page <paramref name="position"/>, or null.</summary>
        public Android.Views.View GetPageView(int position)
        {
            var item = _items.FirstOrDefault(i => i.Position == position);
            if (item.Key == null) return null;
            return Children.FirstOrDefault(child => _adapter.IsViewFromObject(child, item.Key));
        }

        public void SetCurrentItem(int item, bool smoothScroll)
        {
            if (_adapter == null || _adapter.Count == 0) return;
            item = Math.Max(0, Math.Min(_adapter.Count - 1, item));
            if (item == _current && _items.Count > 0) return;
            _current = item;
            var key = _items.FirstOrDefault(i => i.Position == item).Key;
            if (key != null) _adapter.SetPrimaryItem(this, item, key);
            var selected = new PageSelectedEventArgs(item);
            PageSelected?.Invoke(this, selected);
            foreach (var listener in _listeners.ToList()) listener.OnPageSelected(item);
            PageScrolled?.Invoke(this, new PageScrolledEventArgs(item, 0f, 0));
            foreach (var listener in _listeners.ToList()) listener.OnPageScrolled(item, 0f, 0);
            // Listeners get no OnPageScrollStateChanged call here, only the event, and
            // smoothScroll is ignored; Android animates and reports the settling state.
            PageScrollStateChanged?.Invoke(this, new PageScrollStateChangedEventArgs(ScrollStateIdle));
        }

        public void AddOnPageChangeListener(IOnPageChangeListener listener) => _listeners.Add(listener);
        public void RemoveOnPageChangeListener(IOnPageChangeListener listener) => _listeners.Remove(listener);
        public void SetOnPageChangeListener(IOnPageChangeListener listener)
        {
            // Listeners added by AddOnPageChangeListener are cleared too; Android keeps them apart
            // from the one set here.
            _listeners.Clear();
            if (listener != null) _listeners.Add(listener);
        }

        public void ClearOnPageChangeListeners() => _listeners.Clear();

        private void Populate()
        {
            var count = _adapter.Count;
            _adapter.StartUpdate(this);
            for (var position = 0; position < count; position++)
            {
                if (_items.All(i => i.Position != position))
                {
                    _items.Add((position, _adapter.InstantiateItem(this, position)));
                }
            }
            _adapter.FinishUpdate(this);
            if (_current >= count) _current = Math.Max(0, count - 1);
            var key = _items.FirstOrDefault(i => i.Position == _current).Key;
            if (key != null) _adapter.SetPrimaryItem(this, _current, key);
        }

        /// <summary>
        /// When the current page moves to a new position, _current does not follow it; Android's
        /// ViewPager moves the current item with its page.
        /// </summary>
        private void DataSetChanged()
        {
            var count = _adapter.Count;
            _adapter.StartUpdate(this);
            var kept = new List<(int, Java.Lang.Object)>();
            foreach (var (position, key) in _items.ToList())
            {
                var newPosition = _adapter.GetItemPosition(key);
                if (newPosition == PagerAdapter.PositionUnchanged && position < count)
                {
                    kept.Add((position, key));
                }
                else if (newPosition == PagerAdapter.PositionNone || newPosition >= count || (newPosition == PagerAdapter.PositionUnchanged && position >= count))
                {
                    _adapter.DestroyItem(this, position, key);
                }
                else
                {
                    kept.Add((newPosition, key));
                }
            }
            _items.Clear();
            _items.AddRange(kept);
            _adapter.FinishUpdate(this);
            Populate();
        }

        public const int ScrollStateIdle = 0;
        public const int ScrollStateDragging = 1;
        public const int ScrollStateSettling = 2;

        private sealed class PagerObserver : DataSetObserver
        {
            private readonly ViewPager _pager;
            public PagerObserver(ViewPager pager) { _pager = pager; }
            public override void OnChanged() => _pager.DataSetChanged();
            public override void OnInvalidated() => _pager.DataSetChanged();
        }

        public interface IOnPageChangeListener
        {
            void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels);
            void OnPageSelected(int position);
            void OnPageScrollStateChanged(int state);
        }

        public class PageScrolledEventArgs : EventArgs
        {
            public PageScrolledEventArgs(int position, float positionOffset, int positionOffsetPixels) { Position = position; PositionOffset = positionOffset; PositionOffsetPixels = positionOffsetPixels; }
            public int Position { get; }
            public float PositionOffset { get; }
            public int PositionOffsetPixels { get; }
        }

        public class PageSelectedEventArgs : EventArgs
        {
            public PageSelectedEventArgs(int position) { Position = position; }
            public int Position { get; }
        }

        public class PageScrollStateChangedEventArgs : EventArgs
        {
            public PageScrollStateChangedEventArgs(int state) { State = state; }
            public int State { get; }
        }
    }
}
