// Stand-in for Android's adapter views and adapters: AdapterView, ListView, GridView, Spinner, BaseAdapter, ArrayAdapter (Mono.Android is not on this machine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Database;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public interface IAdapter
    {
        int Count { get; }
        bool HasStableIds { get; }
        bool IsEmpty { get; }
        int ViewTypeCount { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        int GetItemViewType(int position);
        View GetView(int position, View convertView, ViewGroup parent);
        void RegisterDataSetObserver(DataSetObserver observer);
        void UnregisterDataSetObserver(DataSetObserver observer);
    }

    public interface IListAdapter : IAdapter
    {
        bool AreAllItemsEnabled();
        bool IsEnabled(int position);
    }

    public interface ISpinnerAdapter : IAdapter
    {
        View GetDropDownView(int position, View convertView, ViewGroup parent);
    }

    public interface IFilterable
    {
        Filter Filter { get; }
    }

    /// <summary>Filters an adapter's items by a text prefix (used by completion).</summary>
    public class Filter : Java.Lang.Object
    {
        private readonly Action<string> _apply;

        public Filter()
        {
        }

        internal Filter(Action<string> apply)
        {
            _apply = apply;
        }

        /// <summary>
        /// InvokeFilter applies the prefix at once, on the caller's thread. Android's Filter.filter
        /// instead runs PerformFiltering on a worker thread and publishes the results later on the
        /// UI thread. A Filter built with the public constructor does nothing here.
        /// </summary>
        public void InvokeFilter(Java.Lang.ICharSequence constraint) => _apply?.Invoke(constraint?.ToString());
        public void InvokeFilter(string constraint) => _apply?.Invoke(constraint);
    }

    public enum ChoiceMode
    {
        None = 0,
        Single = 1,
        Multiple = 2,
        MultipleModal = 3,
    }

    /// <summary>A view over an adapter's items: selection, item clicks and the context menu info of an item.</summary>
    [Register("android/widget/AdapterView")]
    public abstract class AdapterView : ViewGroup
    {
        public const int InvalidPosition = -1;
        public const long InvalidRowId = long.MinValue;

        private readonly Dictionary<int, View> _itemViews = new Dictionary<int, View>();
        private readonly AdapterObserver _observer;
        private IAdapter _rawAdapter;
        private int _selected = InvalidPosition;

        protected AdapterView(Context context) : base(context) { _observer = new AdapterObserver(this); }
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { _observer = new AdapterObserver(this); }
        protected AdapterView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { _observer = new AdapterObserver(this); }
        protected AdapterView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { _observer = new AdapterObserver(this); }

        public event EventHandler<ItemClickEventArgs> ItemClick;
        public event EventHandler<ItemLongClickEventArgs> ItemLongClick;
        public event EventHandler<ItemSelectedEventArgs> ItemSelected;
        public event EventHandler<NothingSelectedEventArgs> NothingSelected;

        public IOnItemClickListener OnItemClickListener { get; set; }
        public IOnItemLongClickListener OnItemLongClickListener { get; set; }
        public IOnItemSelectedListener OnItemSelectedListener { get; set; }
        public View EmptyView { get; set; }

        /// <summary>The adapter whatever its declared type (set through the typed Adapter property of subclasses).</summary>
        protected internal IAdapter RawAdapter
        {
            get => _rawAdapter;
            set
            {
                if (ReferenceEquals(_rawAdapter, value)) return;
                _rawAdapter?.UnregisterDataSetObserver(_observer);
                _rawAdapter = value;
                _itemViews.Clear();
                _rawAdapter?.RegisterDataSetObserver(_observer);
                OnAdapterChanged();
            }
        }

        public int Count => _rawAdapter?.Count ?? 0;
        public int SelectedItemPosition => _selected;
        public long SelectedItemId => _selected >= 0 && _selected < Count ? _rawAdapter.GetItemId(_selected) : InvalidRowId;
        public Java.Lang.Object SelectedItem => _selected >= 0 && _selected < Count ? _rawAdapter.GetItem(_selected) : null;
        public View SelectedView => _selected >= 0 && _selected < Count ? GetItemView(_selected) : null;
        /// <summary>
        /// These properties treat every item as visible, from 0 to Count - 1. On a device, the
        /// first and last visible positions depend on the layout and on the scroll offset.
        /// </summary>
        public virtual int FirstVisiblePosition => Count == 0 ? InvalidPosition : 0;
        public virtual int LastVisiblePosition => Count - 1;

        public Java.Lang.Object GetItemAtPosition(int position) => position >= 0 && position < Count ? _rawAdapter.GetItem(position) : null;
        public long GetItemIdAtPosition(int position) => position >= 0 && position < Count ? _rawAdapter.GetItemId(position) : InvalidRowId;
        public int GetPositionForView(View view) => _itemViews.FirstOrDefault(p => p.Value == view || (p.Value is ViewGroup g && g.Descendants().Contains(view))).Value != null ? _itemViews.First(p => p.Value == view || (p.Value is ViewGroup g && g.Descendants().Contains(view))).Key : InvalidPosition;

        /// <summary>The view the adapter gives for an item (made on first use and kept, as a visible row is).</summary>
        public View GetItemView(int position)
        {
            if (_rawAdapter == null || position < 0 || position >= _rawAdapter.Count) return null;
            _itemViews.TryGetValue(position, out var convert);
            var view = _rawAdapter.GetView(position, convert, this);
            _itemViews[position] = view;
            return view;
        }

        /// <summary>The item views of all items (a host-side convenience).</summary>
        public IReadOnlyList<View> ItemViews => Enumerable.Range(0, Count).Select(GetItemView).ToList();

        /// <summary>Selects an item; ItemSelected fires when the selection changes.</summary>
        public virtual void SetSelection(int position)
        {
            if (position < 0 || position >= Count)
            {
                return;
            }
            if (position == _selected) return;
            _selected = position;
            FireSelection();
        }

        internal void SelectQuietly(int position) => _selected = position;

        internal void FireSelection()
        {
            if (_selected >= 0 && _selected < Count)
            {
                var view = GetItemView(_selected);
                var id = _rawAdapter.GetItemId(_selected);
                ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, view, _selected, id));
                OnItemSelectedListener?.OnItemSelected(this, view, _selected, id);
            }
            else
            {
                NothingSelected?.Invoke(this, new NothingSelectedEventArgs(this));
                OnItemSelectedListener?.OnNothingSelected(this);
            }
        }

        /// <summary>Clicks item <paramref name="position"/> as a tap on its row does; true when someone handled it.</summary>
        public virtual bool PerformItemClick(View view, int position, long id)
        {
            var handled = false;
            if (ItemClick != null)
            {
                ItemClick(this, new ItemClickEventArgs(this, view, position, id));
                handled = true;
            }
            if (OnItemClickListener != null)
            {
                OnItemClickListener.OnItemClick(this, view, position, id);
                handled = true;
            }
            return handled;
        }

        /// <summary>Taps item <paramref name="position"/> (a host-side convenience over PerformItemClick).</summary>
        public bool ClickItem(int position) => PerformItemClick(GetItemView(position), position, GetItemIdAtPosition(position));

        /// <summary>Long-presses item <paramref name="position"/>: ItemLongClick, else the registered context menu.</summary>
        public bool LongClickItem(int position)
        {
            var view = GetItemView(position);
            var id = GetItemIdAtPosition(position);
            if (ItemLongClick != null)
            {
                var args = new ItemLongClickEventArgs(true, this, view, position, id);
                ItemLongClick(this, args);
                if (args.Handled) return true;
            }
            if (OnItemLongClickListener != null && OnItemLongClickListener.OnItemLongClick(this, view, position, id)) return true;
            return Android.App.ActivityHost.OpenContextMenu(this, position) != null;
        }

        protected virtual void OnAdapterChanged()
        {
            if (_selected >= Count) _selected = Count > 0 ? Count - 1 : InvalidPosition;
        }

        protected virtual void OnDataSetChanged()
        {
            _itemViews.Clear();
            if (_selected >= Count) _selected = Count > 0 ? Count - 1 : InvalidPosition;
        }

        private sealed class AdapterObserver : DataSetObserver
        {
            private readonly AdapterView _owner;
            public AdapterObserver(AdapterView owner) { _owner = owner; }
            public override void OnChanged() => _owner.OnDataSetChanged();
            public override void OnInvalidated() => _owner.OnDataSetChanged();
        }

        public interface IOnItemClickListener
        {
            void OnItemClick(AdapterView parent, View view, int position, long id);
        }

        public interface IOnItemLongClickListener
        {
            bool OnItemLongClick(AdapterView parent, View view, int position, long id);
        }

        public interface IOnItemSelectedListener
        {
            void OnItemSelected(AdapterView parent, View view, int position, long id);
            void OnNothingSelected(AdapterView parent);
        }

        public class AdapterContextMenuInfo : Java.Lang.Object, IContextMenuContextMenuInfo
        {
            public AdapterContextMenuInfo(View targetView, int position, long id)
            {
                TargetView = targetView;
                Position = position;
                Id = id;
            }

            public View TargetView { get; set; }
            public int Position { get; set; }
            public long Id { get; set; }
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        public class ItemLongClickEventArgs : EventArgs
        {
            public ItemLongClickEventArgs(bool handled, AdapterView parent, View view, int position, long id) { Handled = handled; Parent = parent; View = view; Position = position; Id = id; }
            public bool Handled { get; set; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        public class ItemSelectedEventArgs : EventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        public class NothingSelectedEventArgs : EventArgs
        {
            public NothingSelectedEventArgs(AdapterView parent) { Parent = parent; }
            public AdapterView Parent { get; }
        }
    }

    public abstract class AdapterView<T> : AdapterView where T : class, IAdapter
    {
        protected AdapterView(Context context) : base(context) { }
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AdapterView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected AdapterView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public abstract T Adapter { get; set; }
    }

    [Register("android/widget/AbsListView")]
    public abstract class AbsListView : AdapterView<IListAdapter>
    {
        private readonly HashSet<int> _checked = new HashSet<int>();

        protected AbsListView(Context context) : base(context) { }
        protected AbsListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AbsListView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected AbsListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<ScrollEventArgs> Scroll;
        public event EventHandler<ScrollStateChangedEventArgs> ScrollStateChange;

        public override IListAdapter Adapter
        {
            get => RawAdapter as IListAdapter;
            set => RawAdapter = value;
        }

        public ChoiceMode ChoiceMode { get; set; }
        public bool FastScrollEnabled { get; set; }
        public bool TextFilterEnabled { get; set; }
        public bool ScrollingCacheEnabled { get; set; }
        public bool SmoothScrollbarEnabled { get; set; } = true;
        public bool StackFromBottom { get; set; }
        public int CacheColorHint { get; set; }
        public TranscriptMode TranscriptMode { get; set; }
        public int CheckedItemCount => _checked.Count;
        public int CheckedItemPosition => ChoiceMode == ChoiceMode.Single && _checked.Count == 1 ? _checked.First() : InvalidPosition;

        public SparseBooleanArray CheckedItemPositions
        {
            get
            {
                var array = new SparseBooleanArray();
                foreach (var position in _checked) array.Put(position, true);
                return array;
            }
        }

        public bool IsItemChecked(int position) => _checked.Contains(position);

        public void SetItemChecked(int position, bool value)
        {
            if (ChoiceMode == ChoiceMode.None) return;
            if (value)
            {
                if (ChoiceMode == ChoiceMode.Single) _checked.Clear();
                _checked.Add(position);
            }
            else
            {
                _checked.Remove(position);
            }
        }

        public void ClearChoices() => _checked.Clear();

        /// <summary>
        /// The body is empty, so nothing scrolls and no scroll events fire. Android scrolls the
        /// list smoothly until the position is visible.
        /// </summary>
        public void SmoothScrollToPosition(int position) { }
        /// <summary>
        /// The y offset is ignored, so this only selects the position. Android also places that row
        /// y pixels from the top of the list.
        /// </summary>
        public void SetSelectionFromTop(int position, int y) => SetSelection(position);

        public override bool PerformItemClick(View view, int position, long id)
        {
            if (ChoiceMode == ChoiceMode.Single) SetItemChecked(position, true);
            else if (ChoiceMode == ChoiceMode.Multiple || ChoiceMode == ChoiceMode.MultipleModal) SetItemChecked(position, !IsItemChecked(position));
            return base.PerformItemClick(view, position, id);
        }

        public class ScrollEventArgs : EventArgs
        {
            public ScrollEventArgs(AbsListView view, int firstVisibleItem, int visibleItemCount, int totalItemCount) { View = view; FirstVisibleItem = firstVisibleItem; VisibleItemCount = visibleItemCount; TotalItemCount = totalItemCount; }
            public AbsListView View { get; }
            public int FirstVisibleItem { get; }
            public int VisibleItemCount { get; }
            public int TotalItemCount { get; }
        }

        public class ScrollStateChangedEventArgs : EventArgs
        {
            public ScrollStateChangedEventArgs(AbsListView view, ScrollState scrollState) { View = view; ScrollState = scrollState; }
            public AbsListView View { get; }
            public ScrollState ScrollState { get; }
        }

        /// <summary>
        /// Scroll always reports the first visible item as 0 and all Count items as visible. On a
        /// device, these values follow the rows actually on screen.
        /// </summary>
        internal void RaiseScroll() => Scroll?.Invoke(this, new ScrollEventArgs(this, 0, Count, Count));
        internal void RaiseScrollState(ScrollState state) => ScrollStateChange?.Invoke(this, new ScrollStateChangedEventArgs(this, state));
    }

    public enum ScrollState
    {
        Idle = 0,
        TouchScroll = 1,
        Fling = 2,
    }

    public enum TranscriptMode
    {
        Disabled = 0,
        Normal = 1,
        AlwaysScroll = 2,
    }

    [Register("android/widget/ListView")]
    public class ListView : AbsListView
    {
        private readonly List<View> _headers = new List<View>();
        private readonly List<View> _footers = new List<View>();

        public ListView(Context context) : base(context) { }
        public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ListView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected ListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Android.Graphics.Drawables.Drawable Divider { get; set; }
        public int DividerHeight { get; set; }
        public bool ItemsCanFocus { get; set; }
        public int HeaderViewsCount => _headers.Count;
        public int FooterViewsCount => _footers.Count;

        public void AddHeaderView(View v) => _headers.Add(v);
        /// <summary>
        /// The data and isSelectable arguments are ignored, and headers and footers stay outside
        /// the adapter. On Android, ListView wraps the adapter so that header rows come first, and
        /// item positions and Count include the headers and footers.
        /// </summary>
        public void AddHeaderView(View v, Java.Lang.Object data, bool isSelectable) => _headers.Add(v);
        public bool RemoveHeaderView(View v) => _headers.Remove(v);
        public void AddFooterView(View v) => _footers.Add(v);
        public void AddFooterView(View v, Java.Lang.Object data, bool isSelectable) => _footers.Add(v);
        public bool RemoveFooterView(View v) => _footers.Remove(v);

        protected internal override View FindViewTraversal(int id)
        {
            var found = base.FindViewTraversal(id);
            if (found != null) return found;
            foreach (var extra in _headers.Concat(_footers))
            {
                found = extra.FindViewTraversal(id);
                if (found != null) return found;
            }
            return null;
        }
    }

    [Register("android/widget/GridView")]
    public class GridView : AbsListView
    {
        public const int AutoFit = -1;
        public const int NoStretch = 0;
        public const int StretchSpacing = 1;
        public const int StretchColumnWidth = 2;

        public GridView(Context context) : base(context) { }
        public GridView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public GridView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected GridView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>
        /// The grid settings are only stored, since this stub lays out no columns.
        /// </summary>
        public int NumColumns { get; set; } = AutoFit;
        public int ColumnWidth { get; set; }
        public int HorizontalSpacing { get; set; }
        public int VerticalSpacing { get; set; }
        public StretchMode StretchMode { get; set; } = StretchMode.StretchColumnWidth;
        public void SetNumColumns(int numColumns) => NumColumns = numColumns;
        public void SetColumnWidth(int columnWidth) => ColumnWidth = columnWidth;
        public void SetHorizontalSpacing(int spacing) => HorizontalSpacing = spacing;
        public void SetVerticalSpacing(int spacing) => VerticalSpacing = spacing;
    }

    public enum StretchMode
    {
        NoStretch = 0,
        StretchSpacing = 1,
        StretchColumnWidth = 2,
        StretchSpacingUniform = 3,
    }

    [Register("android/widget/AbsSpinner")]
    public abstract class AbsSpinner : AdapterView<ISpinnerAdapter>
    {
        protected AbsSpinner(Context context) : base(context) { }
        protected AbsSpinner(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AbsSpinner(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected AbsSpinner(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>
        /// Setting an adapter with items selects the first item; as on a device, ItemSelected for it
        /// comes later, from the UI queue.
        /// </summary>
        public override ISpinnerAdapter Adapter
        {
            get => RawAdapter as ISpinnerAdapter;
            set => RawAdapter = value;
        }

        protected override void OnAdapterChanged()
        {
            base.OnAdapterChanged();
            SelectInitial();
        }

        protected override void OnDataSetChanged()
        {
            base.OnDataSetChanged();
            SelectInitial();
        }

        private void SelectInitial()
        {
            if (SelectedItemPosition == InvalidPosition && Count > 0)
            {
                SelectQuietly(0);
                Android.App.ActivityHost.Post(() =>
                {
                    if (SelectedItemPosition == 0) FireSelection();
                });
            }
        }

        public void SetSelection(int position, bool animate) => SetSelection(position);
    }

    /// <summary>A drop-down; PerformClick opens its items as a dialog the host can answer (ActivityHost.Dialogs).</summary>
    [Register("android/widget/Spinner")]
    public class Spinner : AbsSpinner
    {
        public Spinner(Context context) : base(context) { }
        public Spinner(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public Spinner(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        /// <summary>
        /// The mode is ignored, and PerformClick always opens an AlertDialog. Android shows a
        /// drop-down popup when the mode is Dropdown.
        /// </summary>
        public Spinner(Context context, SpinnerMode mode) : base(context) { }
        protected Spinner(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public string Prompt { get; set; }
        public Java.Lang.ICharSequence PromptFormatted { get => Prompt == null ? null : new Java.Lang.String(Prompt); set => Prompt = value?.ToString(); }
        public int DropDownWidth { get; set; }
        public int DropDownVerticalOffset { get; set; }
        public void SetPromptId(int promptId) => Prompt = Context.GetString(promptId);

        public override bool PerformClick()
        {
            var handled = base.PerformClick();
            if (Adapter == null || Count == 0) return handled;
            // The dialog lists plain strings from AdapterText. A dialog-mode Spinner on Android
            // fills the dialog with the adapter's GetDropDownView rows.
            var items = Enumerable.Range(0, Count).Select(i => AdapterText.Of(Adapter, i)).ToArray();
            new Android.App.AlertDialog.Builder(Context)
                .SetTitle(Prompt)
                .SetSingleChoiceItems(items, SelectedItemPosition, (sender, e) =>
                {
                    SetSelection(e.Which);
                    ((Android.App.Dialog)sender).Dismiss();
                })
                .Show();
            return true;
        }
    }

    public enum SpinnerMode
    {
        Dialog = 0,
        Dropdown = 1,
    }

    public class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        private readonly List<DataSetObserver> _observers = new List<DataSetObserver>();

        public BaseAdapter()
        {
        }

        protected BaseAdapter(IntPtr javaReference, JniHandleOwnership transfer)
        {
        }

        /// <summary>
        /// Android's BaseAdapter is abstract, so Count, GetItem, GetItemId and GetView must be
        /// overridden there. This stub instead gives defaults: no items, a null item, the position
        /// as the id, and a null view.
        /// </summary>
        public virtual int Count => 0;
        public virtual bool HasStableIds => false;
        public virtual bool IsEmpty => Count == 0;
        public virtual int ViewTypeCount => 1;
        public virtual Java.Lang.Object GetItem(int position) => null;
        public virtual long GetItemId(int position) => position;
        public virtual int GetItemViewType(int position) => 0;
        public virtual View GetView(int position, View convertView, ViewGroup parent) => null;
        public virtual View GetDropDownView(int position, View convertView, ViewGroup parent) => GetView(position, convertView, parent);
        public virtual bool AreAllItemsEnabled() => true;
        public virtual bool IsEnabled(int position) => true;

        public virtual void RegisterDataSetObserver(DataSetObserver observer)
        {
            if (observer != null && !_observers.Contains(observer)) _observers.Add(observer);
        }

        public virtual void UnregisterDataSetObserver(DataSetObserver observer) => _observers.Remove(observer);

        public virtual void NotifyDataSetChanged()
        {
            foreach (var observer in _observers.ToList()) observer.OnChanged();
        }

        public virtual void NotifyDataSetInvalidated()
        {
            foreach (var observer in _observers.ToList()) observer.OnInvalidated();
        }
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        protected BaseAdapter()
        {
        }

        protected BaseAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public abstract T this[int position] { get; }

        public override Java.Lang.Object GetItem(int position) => Java.Lang.Object.FromObject(this[position]);
    }

    /// <summary>Shows a list of objects, each as a text view (android:id/text1 or the given field) from the given layout.</summary>
    public class ArrayAdapter : BaseAdapter, IFilterable
    {
        private readonly List<object> _all = new List<object>();
        private List<object> _items;
        private int _dropDownResource;
        private bool _notifyOnChange = true;

        public ArrayAdapter(Context context, int resource) : this(context, resource, 0, (IList)null) { }
        public ArrayAdapter(Context context, int resource, int textViewResourceId) : this(context, resource, textViewResourceId, (IList)null) { }
        public ArrayAdapter(Context context, int textViewResourceId, IList objects) : this(context, textViewResourceId, 0, objects) { }
        public ArrayAdapter(Context context, int textViewResourceId, Java.Lang.Object[] objects) : this(context, textViewResourceId, 0, (IList)objects) { }

        public ArrayAdapter(Context context, int resource, int textViewResourceId, IList objects)
        {
            Context = context;
            Resource = resource;
            _dropDownResource = resource;
            FieldId = textViewResourceId;
            if (objects != null)
            {
                foreach (var item in objects) _all.Add(item);
            }
            _items = _all;
        }

        public Context Context { get; }
        public int Resource { get; }
        public int FieldId { get; }

        public override int Count => _items.Count;
        public override Java.Lang.Object GetItem(int position) => Java.Lang.Object.FromObject(_items[position]);
        public override long GetItemId(int position) => position;

        internal object RawItem(int position) => _items[position];

        /// <summary>The text shown for item <paramref name="position"/>.</summary>
        public string GetItemText(int position)
        {
            var item = _items[position];
            return item is Java.Lang.ICharSequence s ? s.ToString() : item?.ToString();
        }

        public Filter Filter => new Filter(prefix =>
        {
            // This filter keeps only items whose whole text starts with the prefix, ignoring case
            // by the current culture. Android's ArrayAdapter filter also keeps an item when any
            // space-separated word in its text starts with the prefix.
            _items = string.IsNullOrEmpty(prefix) ? _all : _all.Where(o => (o?.ToString() ?? string.Empty).StartsWith(prefix, StringComparison.CurrentCultureIgnoreCase)).ToList();
            NotifyDataSetChanged();
        });

        public void SetNotifyOnChange(bool notifyOnChange) => _notifyOnChange = notifyOnChange;
        public void SetDropDownViewResource(int resource) => _dropDownResource = resource;

        /// <summary>
        /// Every change here sets _items back to the full list, which drops any active filter.
        /// While a filter is active, Android's ArrayAdapter adds, inserts and removes in its
        /// original list and keeps showing the filtered items.
        /// </summary>
        protected void AddRaw(object item) { _all.Add(item); _items = _all; Changed(); }
        protected void InsertRaw(object item, int index) { _all.Insert(index, item); _items = _all; Changed(); }
        protected void RemoveRaw(object item) { _all.Remove(item); _items = _all; Changed(); }
        protected int PositionRaw(object item) => _items.IndexOf(item);

        public void Add(Java.Lang.Object item) => AddRaw(item);
        public void AddAll(ICollection collection) { foreach (var item in collection) _all.Add(item); _items = _all; Changed(); }
        public void Insert(Java.Lang.Object item, int index) => InsertRaw(item, index);
        public void Remove(Java.Lang.Object item) => RemoveRaw(item);
        public int GetPosition(Java.Lang.Object item) => PositionRaw(item);

        public void Clear()
        {
            _all.Clear();
            _items = _all;
            Changed();
        }

        public void Sort(IComparer comparer)
        {
            _all.Sort((a, b) => comparer.Compare(a, b));
            _items = _all;
            Changed();
        }

        private void Changed()
        {
            if (_notifyOnChange) NotifyDataSetChanged();
        }

        public override void NotifyDataSetChanged()
        {
            _notifyOnChange = true;
            base.NotifyDataSetChanged();
        }

        public override View GetView(int position, View convertView, ViewGroup parent) => CreateView(position, convertView, parent, Resource);

        public override View GetDropDownView(int position, View convertView, ViewGroup parent) => CreateView(position, convertView, parent, _dropDownResource);

        private View CreateView(int position, View convertView, ViewGroup parent, int resource)
        {
            var view = convertView ?? Android.Views.LayoutInflater.From(Context).Inflate(resource, parent, false);
            TextView text;
            if (FieldId == 0)
            {
                text = view as TextView ?? throw new Java.Lang.IllegalStateException("ArrayAdapter requires the resource ID to be a TextView");
            }
            else
            {
                text = view.FindViewById<TextView>(FieldId);
            }
            text.Text = GetItemText(position);
            return view;
        }

        public static ArrayAdapter CreateFromResource(Context context, int textArrayResId, int textViewResId)
        {
            return new ArrayAdapter(context, textViewResId, context.Resources.GetStringArray(textArrayResId));
        }
    }

    public class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(Context context, int textViewResourceId) : base(context, textViewResourceId) { }
        public ArrayAdapter(Context context, int resource, int textViewResourceId) : base(context, resource, textViewResourceId) { }
        public ArrayAdapter(Context context, int textViewResourceId, T[] objects) : base(context, textViewResourceId, 0, objects) { }
        public ArrayAdapter(Context context, int resource, int textViewResourceId, T[] objects) : base(context, resource, textViewResourceId, objects) { }
        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects) : base(context, textViewResourceId, 0, objects?.ToList()) { }
        public ArrayAdapter(Context context, int resource, int textViewResourceId, IList<T> objects) : base(context, resource, textViewResourceId, objects?.ToList()) { }

        public T this[int position] => (T)RawItem(position);
        public new T GetItem(int position) => (T)RawItem(position);
        public void Add(T item) => AddRaw(item);
        public void AddAll(ICollection<T> collection) { foreach (var item in collection) AddRaw(item); }
        public void Insert(T item, int index) => InsertRaw(item, index);
        public void Remove(T item) => RemoveRaw(item);
        public int GetPosition(T item) => PositionRaw(item);
    }
}
