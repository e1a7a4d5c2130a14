using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Android.Content;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views
{
    /// <summary>
    /// A ViewPager whose pages are the items of a bound collection (the asset's assessments), each
    /// shown through the layout's item template bound to the item. Selecting a page runs ItemPageChanged with that
    /// page's item.
    /// </summary>
    public class BindableViewPager : ViewPager
    {
        private readonly int _itemTemplateId;
        private IEnumerable _itemsSource;

        public BindableViewPager(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            _itemTemplateId = attrs == null ? 0 : attrs.GetAttributeResourceValue(null, "MvxItemTemplate", 0);
            PageSelected += (sender, e) =>
            {
                var item = _itemsSource?.Cast<object>().ElementAtOrDefault(e.Position);
                if (item != null && ItemPageChanged != null && ItemPageChanged.CanExecute(item))
                {
                    ItemPageChanged.Execute(item);
                }
            };
        }

        /// <summary>
        /// One page per item; a collection that reports its changes keeps the pages in step.
        /// </summary>
        public IEnumerable ItemsSource
        {
            get { return _itemsSource; }
            set
            {
                if (_itemsSource is INotifyCollectionChanged old)
                {
                    old.CollectionChanged -= OnItemsChanged;
                }
                _itemsSource = value;
                if (_itemsSource is INotifyCollectionChanged items)
                {
                    items.CollectionChanged += OnItemsChanged;
                }
                Adapter = new ItemsAdapter(this);
            }
        }

        public ICommand ItemPageChanged { get; set; }

        private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Adapter?.NotifyDataSetChanged();
        }

        private class ItemsAdapter : PagerAdapter
        {
            private readonly BindableViewPager _pager;

            public ItemsAdapter(BindableViewPager pager)
            {
                _pager = pager;
            }

            public override int Count
            {
                get { return _pager._itemsSource?.Cast<object>().Count() ?? 0; }
            }

            public override bool IsViewFromObject(View view, Java.Lang.Object @object)
            {
                return view == @object;
            }

            public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
            {
                var item = _pager._itemsSource?.Cast<object>().ElementAtOrDefault(position);
                var page = _pager._itemTemplateId != 0
                    ? new MvxAndroidBindingContext(container.Context, item).BindingInflate(_pager._itemTemplateId, container, false)
                    : new View(container.Context);
                container.AddView(page);
                return page;
            }

            public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
            {
                container.RemoveView((View)@object);
            }

            // Items may move or go, so every page is made again on a change.
            public override int GetItemPosition(Java.Lang.Object @object)
            {
                return PositionNone;
            }
        }
    }
}
