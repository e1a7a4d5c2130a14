// Stand-in for Android's menus: IMenu, IMenuItem, IContextMenu, MenuInflater reading Resources/menu/<name>.xml (Mono.Android is not on this machine).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;

namespace Android.Views
{
    [Flags]
    public enum ShowAsAction
    {
        Never = 0,
        IfRoom = 1,
        Always = 2,
        WithText = 4,
        CollapseActionView = 8,
    }

    public enum MenuAppendFlags
    {
        None = 0,
        AppendToGroup = 1,
    }

    public interface IMenuItem
    {
        int ItemId { get; }
        int GroupId { get; }
        int Order { get; }
        Java.Lang.ICharSequence TitleFormatted { get; }
        string Title { get; }
        bool IsVisible { get; }
        bool IsEnabled { get; }
        bool IsCheckable { get; }
        bool IsChecked { get; }
        bool HasSubMenu { get; }
        ISubMenu SubMenu { get; }
        IContextMenuContextMenuInfo MenuInfo { get; }
        Drawable Icon { get; }
        Intent Intent { get; }
        IMenuItem SetTitle(string title);
        IMenuItem SetTitle(int title);
        IMenuItem SetTitle(Java.Lang.ICharSequence title);
        IMenuItem SetVisible(bool visible);
        IMenuItem SetEnabled(bool enabled);
        IMenuItem SetCheckable(bool checkable);
        IMenuItem SetChecked(bool isChecked);
        IMenuItem SetIcon(int iconRes);
        IMenuItem SetIcon(Drawable icon);
        IMenuItem SetIntent(Intent intent);
        IMenuItem SetShowAsActionFlags(ShowAsAction actionEnum);
        void SetShowAsAction(ShowAsAction actionEnum);
    }

    public interface IMenu
    {
        bool HasVisibleItems { get; }
        int Size();
        IMenuItem GetItem(int index);
        IMenuItem FindItem(int id);
        IMenuItem Add(string title);
        IMenuItem Add(int titleRes);
        IMenuItem Add(Java.Lang.ICharSequence title);
        IMenuItem Add(int groupId, int itemId, int order, string title);
        IMenuItem Add(int groupId, int itemId, int order, int titleRes);
        IMenuItem Add(int groupId, int itemId, int order, Java.Lang.ICharSequence title);
        ISubMenu AddSubMenu(string title);
        ISubMenu AddSubMenu(int groupId, int itemId, int order, string title);
        void RemoveItem(int id);
        void RemoveGroup(int groupId);
        void Clear();
        void Close();
        void SetGroupVisible(int group, bool visible);
        void SetGroupEnabled(int group, bool enabled);
        void SetGroupCheckable(int group, bool checkable, bool exclusive);
    }

    public interface ISubMenu : IMenu
    {
        IMenuItem Item { get; }
        ISubMenu SetHeaderTitle(string title);
        ISubMenu SetHeaderTitle(int titleRes);
        ISubMenu SetIcon(int iconRes);
    }

    public interface IContextMenuContextMenuInfo
    {
    }

    public interface IContextMenu : IMenu
    {
        string HeaderTitle { get; }
        IContextMenu SetHeaderTitle(string title);
        IContextMenu SetHeaderTitle(int titleRes);
        IContextMenu SetHeaderTitle(Java.Lang.ICharSequence title);
        IContextMenu SetHeaderIcon(int iconRes);
        IContextMenu SetHeaderIcon(Drawable icon);
        IContextMenu SetHeaderView(View view);
        void ClearHeader();
    }

    public class MenuItemOnMenuItemClickEventArgs : EventArgs
    {
        public MenuItemOnMenuItemClickEventArgs(bool handled, IMenuItem item) { Handled = handled; Item = item; }
        public bool Handled { get; set; }
        public IMenuItem Item { get; }
    }

    /// <summary>An item of a menu built in code or from menu XML.</summary>
    public class MenuItem : Java.Lang.Object, IMenuItem
    {
        private readonly Menu _owner;
        private string _title;

        internal MenuItem(Menu owner, int groupId, int itemId, int order, string title)
        {
            _owner = owner;
            GroupId = groupId;
            ItemId = itemId;
            Order = order;
            _title = title;
        }

        public int ItemId { get; }
        public int GroupId { get; }
        public int Order { get; }
        public string Title => _title;
        public Java.Lang.ICharSequence TitleFormatted => _title == null ? null : new Java.Lang.String(_title);
        public string TitleCondensed { get; set; }
        public bool IsVisible { get; private set; } = true;
        public bool IsEnabled { get; private set; } = true;
        public bool IsCheckable { get; private set; }
        public bool IsChecked { get; private set; }
        public bool HasSubMenu => SubMenu != null;
        public ISubMenu SubMenu { get; internal set; }
        public IContextMenuContextMenuInfo MenuInfo { get; internal set; }
        public Drawable Icon { get; private set; }
        public int IconResourceId { get; private set; }
        public Intent Intent { get; private set; }
        public ShowAsAction ShowAsAction { get; private set; }
        public event EventHandler<MenuItemOnMenuItemClickEventArgs> MenuItemClick;

        internal bool RaiseMenuItemClick()
        {
            if (MenuItemClick == null) return false;
            var args = new MenuItemOnMenuItemClickEventArgs(true, this);
            MenuItemClick(this, args);
            return args.Handled;
        }

        public IMenuItem SetTitle(string title) { _title = title; return this; }
        public IMenuItem SetTitle(int title) { _title = _owner.Context.GetString(title); return this; }
        public IMenuItem SetTitle(Java.Lang.ICharSequence title) { _title = title?.ToString(); return this; }
        public IMenuItem SetVisible(bool visible) { IsVisible = visible; return this; }
        public IMenuItem SetEnabled(bool enabled) { IsEnabled = enabled; return this; }
        public IMenuItem SetCheckable(bool checkable) { IsCheckable = checkable; return this; }
        public IMenuItem SetChecked(bool isChecked) { IsChecked = isChecked; return this; }
        public IMenuItem SetIcon(int iconRes) { IconResourceId = iconRes; Icon = new Drawable { ResourceId = iconRes }; return this; }
        public IMenuItem SetIcon(Drawable icon) { Icon = icon; return this; }
        public IMenuItem SetIntent(Intent intent) { Intent = intent; return this; }
        public IMenuItem SetShowAsActionFlags(ShowAsAction actionEnum) { ShowAsAction = actionEnum; return this; }
        public void SetShowAsAction(ShowAsAction actionEnum) => ShowAsAction = actionEnum;
        public override string ToString() => _title;
    }

    /// <summary>A menu (options menu, context menu, or sub menu).</summary>
    public class Menu : Java.Lang.Object, IContextMenu, ISubMenu
    {
        private readonly List<MenuItem> _items = new List<MenuItem>();

        public Menu(Context context)
        {
            Context = context;
        }

        public Context Context { get; }
        public string HeaderTitle { get; private set; }
        public IMenuItem Item { get; internal set; }

        /// <summary>The items in order (a host-side convenience).</summary>
        public IReadOnlyList<IMenuItem> Items => _items.OrderBy(i => i.Order).Cast<IMenuItem>().ToList();

        public bool HasVisibleItems => _items.Any(i => i.IsVisible);
        public int Size() => _items.Count;
        public IMenuItem GetItem(int index) => Items[index];

        public IMenuItem FindItem(int id)
        {
            foreach (var item in _items)
            {
                if (item.ItemId == id) return item;
                var sub = item.SubMenu?.FindItem(id);
                if (sub != null) return sub;
            }
            return null;
        }

        /// <summary>The first item (searching sub menus too) whose title is the given text.</summary>
        public IMenuItem FindItemByTitle(string title)
        {
            foreach (var item in _items)
            {
                if (item.Title == title) return item;
                var sub = (item.SubMenu as Menu)?.FindItemByTitle(title);
                if (sub != null) return sub;
            }
            return null;
        }

        public IMenuItem Add(string title) => Add(0, 0, 0, title);
        public IMenuItem Add(int titleRes) => Add(0, 0, 0, Context.GetString(titleRes));
        public IMenuItem Add(Java.Lang.ICharSequence title) => Add(0, 0, 0, title?.ToString());
        public IMenuItem Add(int groupId, int itemId, int order, int titleRes) => Add(groupId, itemId, order, Context.GetString(titleRes));
        public IMenuItem Add(int groupId, int itemId, int order, Java.Lang.ICharSequence title) => Add(groupId, itemId, order, title?.ToString());

        public IMenuItem Add(int groupId, int itemId, int order, string title)
        {
            var item = new MenuItem(this, groupId, itemId, order, title);
            _items.Add(item);
            return item;
        }

        public ISubMenu AddSubMenu(string title) => AddSubMenu(0, 0, 0, title);

        public ISubMenu AddSubMenu(int groupId, int itemId, int order, string title)
        {
            var item = (MenuItem)Add(groupId, itemId, order, title);
            var sub = new Menu(Context) { Item = item, HeaderTitle = title };
            item.SubMenu = sub;
            return sub;
        }

        public void RemoveItem(int id) => _items.RemoveAll(i => i.ItemId == id);
        public void RemoveGroup(int groupId) => _items.RemoveAll(i => i.GroupId == groupId);
        public void Clear() => _items.Clear();
        /// <summary>
        /// Close does nothing in this stub; on Android it closes the menu if it is showing.
        /// </summary>
        public void Close() { }

        public void SetGroupVisible(int group, bool visible)
        {
            foreach (var item in _items.Where(i => i.GroupId == group)) item.SetVisible(visible);
        }

        public void SetGroupEnabled(int group, bool enabled)
        {
            foreach (var item in _items.Where(i => i.GroupId == group)) item.SetEnabled(enabled);
        }

        /// <summary>
        /// The exclusive argument is ignored here; on Android, exclusive makes the group's
        /// checkable items act as radio buttons, so checking one unchecks the others.
        /// </summary>
        public void SetGroupCheckable(int group, bool checkable, bool exclusive)
        {
            foreach (var item in _items.Where(i => i.GroupId == group)) item.SetCheckable(checkable);
        }

        public IContextMenu SetHeaderTitle(string title) { HeaderTitle = title; return this; }
        public IContextMenu SetHeaderTitle(int titleRes) { HeaderTitle = Context.GetString(titleRes); return this; }
        public IContextMenu SetHeaderTitle(Java.Lang.ICharSequence title) { HeaderTitle = title?.ToString(); return this; }
        /// <summary>
        /// The header icon and header view setters only return this menu and store nothing, unlike
        /// Android's ContextMenu, which shows them in the menu header.
        /// </summary>
        public IContextMenu SetHeaderIcon(int iconRes) => this;
        public IContextMenu SetHeaderIcon(Drawable icon) => this;
        public IContextMenu SetHeaderView(View view) => this;
        public void ClearHeader() => HeaderTitle = null;

        ISubMenu ISubMenu.SetHeaderTitle(string title) { HeaderTitle = title; return this; }
        ISubMenu ISubMenu.SetHeaderTitle(int titleRes) { HeaderTitle = Context.GetString(titleRes); return this; }
        /// <summary>
        /// The icon is dropped here; Android's SubMenu.setIcon sets the icon of the item that opens
        /// the sub menu.
        /// </summary>
        ISubMenu ISubMenu.SetIcon(int iconRes) => this;

        internal void SetMenuInfo(IContextMenuContextMenuInfo info)
        {
            foreach (var item in _items)
            {
                item.MenuInfo = info;
                (item.SubMenu as Menu)?.SetMenuInfo(info);
            }
        }
    }

    /// <summary>Fills a menu from Resources/menu/&lt;name&gt;.xml (items with ids, titles, visibility, groups, sub menus).</summary>
    public class MenuInflater : Java.Lang.Object
    {
        private readonly Context _context;

        public MenuInflater(Context context)
        {
            _context = context;
        }

        public void Inflate(int menuRes, IMenu menu)
        {
            var table = AppState.Current.Table;
            var document = table.LoadXml(menuRes, "menu");
            AddItems(table, document.Root, menu, 0, true, true);
        }

        private void AddItems(ResourceTable table, XElement parent, IMenu menu, int groupId, bool groupVisible, bool groupEnabled)
        {
            var android = ResourceTable.AndroidNs;
            foreach (var element in parent.Elements())
            {
                switch (element.Name.LocalName)
                {
                    case "group":
                        var gid = ResolveId(table, (string)element.Attribute(android + "id"));
                        AddItems(table, element, menu, gid,
                            (string)element.Attribute(android + "visible") != "false",
                            (string)element.Attribute(android + "enabled") != "false");
                        break;
                    case "item":
                        var id = ResolveId(table, (string)element.Attribute(android + "id"));
                        var title = table.ResolveText((string)element.Attribute(android + "title"));
                        int.TryParse((string)element.Attribute(android + "orderInCategory"), out var order);
                        IMenuItem item;
                        var subMenuElement = element.Element("menu");
                        if (subMenuElement != null)
                        {
                            var sub = menu.AddSubMenu(groupId, id, order, title);
                            AddItems(table, subMenuElement, sub, 0, true, true);
                            item = sub.Item;
                        }
                        else
                        {
                            item = menu.Add(groupId, id, order, title);
                        }
                        // The item's own visible and enabled values are ANDed with its group's
                        // here, so visible="true" cannot show an item inside a hidden group;
                        // Android's MenuInflater uses the group value only as the default that the
                        // item's own attribute overrides.
                        item.SetVisible(groupVisible && (string)element.Attribute(android + "visible") != "false");
                        item.SetEnabled(groupEnabled && (string)element.Attribute(android + "enabled") != "false");
                        if ((string)element.Attribute(android + "checkable") == "true") item.SetCheckable(true);
                        if ((string)element.Attribute(android + "checked") == "true") item.SetChecked(true);
                        var icon = (string)element.Attribute(android + "icon");
                        if (icon != null)
                        {
                            var iconId = table.ResolveId(icon);
                            if (iconId != 0) item.SetIcon(iconId);
                        }
                        var showAsAction = (string)element.Attributes().FirstOrDefault(a => a.Name.LocalName == "showAsAction");
                        if (showAsAction != null)
                        {
                            var flags = ShowAsAction.Never;
                            foreach (var part in showAsAction.Split('|'))
                            {
                                switch (part.Trim())
                                {
                                    case "ifRoom": flags |= ShowAsAction.IfRoom; break;
                                    case "always": flags |= ShowAsAction.Always; break;
                                    case "withText": flags |= ShowAsAction.WithText; break;
                                    case "collapseActionView": flags |= ShowAsAction.CollapseActionView; break;
                                }
                            }
                            item.SetShowAsAction(flags);
                        }
                        break;
                }
            }
        }

        private static int ResolveId(ResourceTable table, string reference) => reference == null ? 0 : table.ResolveId(reference);
    }
}
