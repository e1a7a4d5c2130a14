// Replacement for MvvmCross 3's bindable Android controls (Cirrious.MvvmCross.Binding.Droid.Views), not
// served by NuGet: lists, grids and spinners over an ItemsSource, whose item views are made from the
// layout's MvxItemTemplate / MvxDropDownItemTemplate and bound to their items; an image view that
// shows ImageUrl.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Windows.Input;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Cirrious.MvvmCross.Binding.Droid.Views
{
    /// <summary>A view whose SelectedItem is bound two-way.</summary>
    public interface IMvxSelectedItemView
    {
        object SelectedItem { get; set; }
        event EventHandler SelectedItemChanged;
    }

    /// <summary>A list; a tap on a row sets SelectedItem and then runs ItemClick with the row's item.</summary>
    public class MvxListView : ListView, IMvxSelectedItemView
    {
        private readonly MvxAdapter _adapter;
        private object _selectedItem;

        public MvxListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _adapter = new MvxAdapter(context, attrs);
            Adapter = _adapter;
            base.ItemClick += (sender, e) =>
            {
                SelectedItem = _adapter.GetRawItem(e.Position);
                MvxAdapter.Execute(ItemClick, SelectedItem);
            };
        }

        public IEnumerable ItemsSource
        {
            get { return _adapter.ItemsSource; }
            set { _adapter.ItemsSource = value; }
        }

        public new ICommand ItemClick { get; set; }

        public event EventHandler SelectedItemChanged;

        public new object SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                if (Equals(_selectedItem, value))
                {
                    return;
                }
                _selectedItem = value;
                SelectedItemChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>A grid; a tap on a cell runs ItemClick with the cell's item.</summary>
    public class MvxGridView : GridView
    {
        private readonly MvxAdapter _adapter;

        public MvxGridView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _adapter = new MvxAdapter(context, attrs);
            Adapter = _adapter;
            base.ItemClick += (sender, e) => MvxAdapter.Execute(ItemClick, _adapter.GetRawItem(e.Position));
        }

        public IEnumerable ItemsSource
        {
            get { return _adapter.ItemsSource; }
            set { _adapter.ItemsSource = value; }
        }

        public new ICommand ItemClick { get; set; }
    }

    /// <summary>
    /// A drop-down; the picked item is SelectedItem, and a SelectedItem set from outside is picked (again
    /// when it is the same item, whose position may have moved in the list).
    /// </summary>
    public class MvxSpinner : Spinner, IMvxSelectedItemView
    {
        private readonly MvxAdapter _adapter;
        private object _selectedItem;

        public MvxSpinner(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _adapter = new MvxAdapter(context, attrs);
            Adapter = _adapter;
            ItemSelected += (sender, e) => SelectedItem = _adapter.GetRawItem(e.Position);
        }

        public IEnumerable ItemsSource
        {
            get { return _adapter.ItemsSource; }
            set { _adapter.ItemsSource = value; }
        }

        public event EventHandler SelectedItemChanged;

        public new object SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                var changed = !Equals(_selectedItem, value);
                _selectedItem = value;
                var position = _adapter.GetPosition(value);
                if (position >= 0)
                {
                    SetSelection(position);
                }
                if (changed)
                {
                    SelectedItemChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }
    }

    /// <summary>Shows ImageUrl: "res:name" is the drawable of that name, anything else a picture file.</summary>
    public class MvxImageView : ImageView
    {
        private string _imageUrl;

        public MvxImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public string ImageUrl
        {
            get { return _imageUrl; }
            set
            {
                _imageUrl = value;
                if (value != null && value.StartsWith("res:"))
                {
                    SetImageResource(Context.Resources.GetIdentifier(value.Substring(4), "drawable", Context.PackageName));
                }
                else if (!string.IsNullOrEmpty(value) && File.Exists(value))
                {
                    SetImageURI(Android.Net.Uri.FromFile(new Java.IO.File(value)));
                }
                else
                {
                    // A web address, like a path to a file that does not exist, only clears the
                    // image in this stub. MvvmCross's own MvxImageView downloads http URLs through
                    // the DownloadCache plugin.
                    SetImageBitmap(null);
                }
            }
        }
    }

    /// <summary>The adapter of the bindable controls: an item view a row, bound to the row's item.</summary>
    public class MvxAdapter : BaseAdapter
    {
        private readonly Context _context;
        private IEnumerable _itemsSource;

        public MvxAdapter(Context context, IAttributeSet attrs)
        {
            _context = context;
            ItemTemplateId = attrs?.GetAttributeResourceValue(null, "MvxItemTemplate", 0) ?? 0;
            DropDownItemTemplateId = attrs?.GetAttributeResourceValue(null, "MvxDropDownItemTemplate", 0) ?? 0;
        }

        public int ItemTemplateId { get; set; }

        public int DropDownItemTemplateId { get; set; }

        /// <summary>The items; the rows are made again when a new list is set or the list reports a change.</summary>
        public IEnumerable ItemsSource
        {
            get { return _itemsSource; }
            set
            {
                if (_itemsSource is INotifyCollectionChanged old)
                {
                    old.CollectionChanged -= OnCollectionChanged;
                }
                _itemsSource = value;
                if (_itemsSource is INotifyCollectionChanged items)
                {
                    items.CollectionChanged += OnCollectionChanged;
                }
                NotifyDataSetChanged();
            }
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            MvxBinder.OnUiThread(NotifyDataSetChanged);
        }

        public override int Count => _itemsSource?.Cast<object>().Count() ?? 0;

        public object GetRawItem(int position)
        {
            return _itemsSource?.Cast<object>().ElementAtOrDefault(position);
        }

        public int GetPosition(object item)
        {
            var position = 0;
            foreach (var candidate in _itemsSource ?? new object[0])
            {
                if (Equals(candidate, item))
                {
                    return position;
                }
                position++;
            }
            return -1;
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return Java.Lang.Object.FromObject(GetRawItem(position));
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            return GetBoundView(position, convertView, ItemTemplateId);
        }

        public override View GetDropDownView(int position, View convertView, ViewGroup parent)
        {
            return GetBoundView(position, convertView, DropDownItemTemplateId != 0 ? DropDownItemTemplateId : ItemTemplateId);
        }

        private View GetBoundView(int position, View convertView, int templateId)
        {
            var itemView = convertView as MvxListItemView;
            if (itemView == null || itemView.TemplateId != templateId)
            {
                itemView = new MvxListItemView(_context, templateId);
            }
            itemView.DataContext = GetRawItem(position);
            return itemView;
        }

        internal static void Execute(ICommand command, object item)
        {
            if (command != null && command.CanExecute(item))
            {
                command.Execute(item);
            }
        }
    }

    /// <summary>The view of one item: the template's views bound to the item (with no template, the item's text).</summary>
    public class MvxListItemView : FrameLayout
    {
        private List<IDisposable> _bindings = new List<IDisposable>();
        private object _dataContext;
        private bool _bound;

        public MvxListItemView(Context context, int templateId) : base(context)
        {
            TemplateId = templateId;
            AddView(templateId != 0 ? LayoutInflater.From(context).Inflate(templateId, this, false) : new TextView(context));
        }

        public int TemplateId { get; private set; }

        public object DataContext
        {
            get { return _dataContext; }
            set
            {
                if (_bound && ReferenceEquals(_dataContext, value))
                {
                    return;
                }
                foreach (var binding in _bindings)
                {
                    binding.Dispose();
                }
                _dataContext = value;
                _bound = true;
                if (TemplateId == 0)
                {
                    ((TextView)GetChildAt(0)).Text = value?.ToString() ?? string.Empty;
                    return;
                }
                _bindings = MvxBinder.BindTree(GetChildAt(0), value);
            }
        }
    }
}
