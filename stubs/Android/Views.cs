// Stand-in of Android.Views and Android.Widget: the views, menus and widgets that the app uses,
// inflated from its layout and menu files by tag name and android:id.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Support.Design.Widget;
using Android.Widget;

namespace Android.Views
{
    [Flags]
    public enum GravityFlags { NoGravity = 0, Start = 8388611 }

    public interface IContextMenuContextMenuInfo { }

    public interface IOnCreateContextMenuListener
    {
        void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo);
        bool OnContextItemSelected(IMenuItem item);
    }

    public class View
    {
        public View(Context context) { Context = context; }

        public Context Context { get; }
        public int Id { get; set; }
        public object Tag { get; set; }
        public ViewGroup Parent { get; internal set; }
        public bool LongClickable { get; set; }
        public IOnCreateContextMenuListener ContextMenuListener { get; internal set; }
        public event EventHandler Click;
        public event EventHandler<LongClickEventArgs> LongClick;
        public bool HasOnClickListeners => Click != null;

        public T FindViewById<T>(int id) where T : View => (T)Find(id);
        internal virtual View Find(int id) => Id == id ? this : null;

        public virtual bool PerformClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
            return Click != null;
        }

        /// <summary>
        /// Raises LongClick; without a handler, a view registered for a context menu, or a row of a
        /// registered list (with its position), opens the context menu.
        /// </summary>
        public bool PerformLongClick()
        {
            if (LongClick != null)
            {
                // Any handler ends the long click, and true is returned whatever Handled holds,
                // unlike Android, where a handler that sets Handled to false lets the context menu
                // show.
                LongClick(this, new LongClickEventArgs(true));
                return true;
            }
            var target = ContextMenuListener != null ? this : Parent is AdapterView && Parent.ContextMenuListener != null ? Parent : null;
            if (target == null)
                return false;
            var info = target == this ? null : new AdapterView.AdapterContextMenuInfo { Position = Parent.IndexOfChild(this) };
            var menu = new SimpleMenu { MenuInfo = info, Selected = target.ContextMenuListener.OnContextItemSelected };
            target.ContextMenuListener.OnCreateContextMenu(menu, target, info);
            Platform.OpenMenu = menu;
            return true;
        }

        public class LongClickEventArgs : EventArgs
        {
            public LongClickEventArgs(bool handled) { Handled = handled; }
            public bool Handled { get; set; }
        }

        public class ContextClickEventArgs : EventArgs { }
    }

    public class ViewGroup : View
    {
        readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context) { }

        public int ChildCount => children.Count;
        public View GetChildAt(int index) => children[index];
        public int IndexOfChild(View child) => children.IndexOf(child);
        public void RemoveAllViews() => children.Clear();

        public void AddView(View child)
        {
            children.Add(child);
            child.Parent = this;
        }

        internal override View Find(int id) => base.Find(id) ?? children.Select(c => c.Find(id)).FirstOrDefault(v => v != null);
    }

    public class LayoutInflater
    {
        static readonly XNamespace android = "http://schemas.android.com/apk/res/android";
        static readonly XNamespace app = "http://schemas.android.com/apk/res-auto";
        static List<Assembly> assemblies;
        readonly Context context;

        public LayoutInflater(Context context) { this.context = context; }

        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var view = Create(Platform.Resources.Xml(resource));
            if (!attachToRoot)
                return view;
            root.AddView(view);
            return root;
        }

        View Create(XElement element)
        {
            var resources = Platform.Resources;
            // Only android:id, android:text and a navigation view's app:menu are read; sizes,
            // visibility, styles and other attributes are not applied, unlike the platform
            // inflater.
            var view = (View)Activator.CreateInstance(ViewType(element.Name.LocalName), context);
            view.Id = resources.Find((string)element.Attribute(android + "id"));
            if (view is TextView text)
                text.Text = resources.Text((string)element.Attribute(android + "text"));
            if (view is NavigationView navigation)
                new MenuInflater(context).Inflate(resources.Find((string)element.Attribute(app + "menu")), navigation.Menu);
            if (view is ViewGroup group)
                foreach (var child in element.Elements())
                    group.AddView(Create(child));
            return view;
        }

        /// <summary>A tag names a class of this stand-in or of the app's libraries, case aside.</summary>
        static Type ViewType(string tag)
        {
            assemblies ??= new[] { typeof(View).Assembly }.Concat(Platform.App.GetReferencedAssemblies().Select(Assembly.Load)).ToList();
            return new[] { tag, "Android.Widget." + tag, "Android.Views." + tag }
                .SelectMany(name => assemblies.Select(a => a.GetType(name, false, true)))
                .First(t => t != null);
        }
    }

    public interface IMenu
    {
        IMenuItem Add(int groupId, int itemId, int order, string title);
        ISubMenu AddSubMenu(int groupId, int itemId, int order, string title);
        void Clear();
        IMenuItem FindItem(int id);
        IMenuItem GetItem(int index);
        int Size();
        bool PerformIdentifierAction(int id, int flags);
    }

    public interface ISubMenu : IMenu { }

    public interface IContextMenu : IMenu
    {
        IContextMenu SetHeaderTitle(string title);
        IContextMenu SetHeaderIcon(int iconRes);
    }

    public interface IMenuItem
    {
        int ItemId { get; }
        string TitleFormatted { get; }
        IContextMenuContextMenuInfo MenuInfo { get; }
        IMenuItem SetVisible(bool visible);
    }

    /// <summary>
    /// One menu of this stand-in: a menu, a submenu or a context menu, and an item of its parent,
    /// with its items kept in order. Choosing an item calls the root's Selected.
    /// </summary>
    public class SimpleMenu : IContextMenu, ISubMenu, IMenuItem
    {
        public List<SimpleMenu> Items { get; } = new List<SimpleMenu>();
        public SimpleMenu Parent { get; private set; }
        public int ItemId { get; private set; }
        public int Order { get; private set; }
        public string TitleFormatted { get; private set; }
        public string HeaderTitle { get; private set; }
        public bool Visible { get; private set; } = true;
        public IContextMenuContextMenuInfo MenuInfo { get; set; }
        public Func<IMenuItem, bool> Selected { get; set; }
        public Action Dismissed { get; set; }

        public IMenuItem Add(int groupId, int itemId, int order, string title) => (SimpleMenu)AddSubMenu(groupId, itemId, order, title);

        public ISubMenu AddSubMenu(int groupId, int itemId, int order, string title)
        {
            var item = new SimpleMenu { Parent = this, ItemId = itemId, Order = order, TitleFormatted = title, MenuInfo = MenuInfo };
            Items.Insert(Items.FindLastIndex(i => i.Order <= order) + 1, item);
            return item;
        }

        public void Clear() => Items.Clear();
        public int Size() => Items.Count;
        public IMenuItem GetItem(int index) => Items[index];
        public IMenuItem FindItem(int id) => All().FirstOrDefault(i => i.ItemId == id);
        public IEnumerable<SimpleMenu> All() => Items.SelectMany(i => i.All().Prepend(i));
        public bool PerformIdentifierAction(int id, int flags) => ((SimpleMenu)FindItem(id))?.Perform() ?? false;
        public IMenuItem SetVisible(bool visible) { Visible = visible; return this; }
        public IContextMenu SetHeaderTitle(string title) { HeaderTitle = title; return this; }
        /// <summary>
        /// The icon is ignored in this stub, unlike Android, which shows it in the menu header.
        /// </summary>
        public IContextMenu SetHeaderIcon(int iconRes) => this;

        public bool Perform()
        {
            var root = this;
            while (root.Parent != null)
                root = root.Parent;
            return root.Selected?.Invoke(this) ?? false;
        }
    }

    public class MenuInflater
    {
        static readonly XNamespace android = "http://schemas.android.com/apk/res/android";

        public MenuInflater(Context context) { }

        public void Inflate(int menuRes, IMenu menu) => Add(Platform.Resources.Xml(menuRes), menu);

        void Add(XElement element, IMenu menu)
        {
            foreach (var child in element.Elements())
            {
                if (child.Name.LocalName == "group")
                {
                    Add(child, menu);
                    continue;
                }
                var resources = Platform.Resources;
                // Each item gets group 0 and only its id, orderInCategory and title, so
                // android:visible, icons and group ids in the menu file are not applied, unlike
                // the platform inflater.
                var item = menu.AddSubMenu(0, resources.Find((string)child.Attribute(android + "id")), (int?)child.Attribute(android + "orderInCategory") ?? 0, resources.Text((string)child.Attribute(android + "title")));
                foreach (var submenu in child.Elements("menu"))
                    Add(submenu, item);
            }
        }
    }
}

namespace Android.Widget
{
    using Android.Views;

    public class TextView : View
    {
        public TextView(Context context) : base(context) { }
        public string Text { get; set; }
    }

    public class CheckBox : TextView
    {
        public CheckBox(Context context) : base(context) { }
        public bool Checked { get; set; }

        public override bool PerformClick()
        {
            Checked = !Checked;
            return base.PerformClick();
        }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        /// <summary>What the view shows: a picture's url, or a placeholder's name.</summary>
        public string Picture { get; set; }
        public byte[] Bytes { get; set; }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
    }

    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView(Context context) : base(context) { }

        public class AdapterContextMenuInfo : IContextMenuContextMenuInfo
        {
            public int Position { get; set; }
        }
    }

    /// <summary>Its rows are its children, made by its adapter again at each change.</summary>
    public class ListView : AdapterView
    {
        BaseAdapter adapter;

        public ListView(Context context) : base(context) { }

        public BaseAdapter Adapter
        {
            get => adapter;
            set
            {
                adapter = value;
                adapter.Changed += Layout;
                Layout();
            }
        }

        void Layout()
        {
            var old = Enumerable.Range(0, ChildCount).Select(GetChildAt).ToList();
            RemoveAllViews();
            // Every item gets a row at once, unlike Android's ListView, which makes only the rows
            // in view; the old row at the same index is handed back as convertView.
            for (int i = 0; i < adapter.Count; i++)
                AddView(adapter.GetView(i, i < old.Count ? old[i] : null, this));
        }
    }

    public abstract class BaseAdapter
    {
        internal event Action Changed;
        public abstract int Count { get; }
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public void NotifyDataSetChanged() => Changed?.Invoke();
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }
    }

    public enum ToastLength { Short, Long }

    public class Toast
    {
        string text;

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast { text = text };
        public static Toast MakeText(Context context, int resId, ToastLength duration) => MakeText(context, context.GetString(resId), duration);
        /// <summary>
        /// Show prints the text to the console instead of displaying it on screen, and the duration
        /// is ignored.
        /// </summary>
        public void Show() => Console.WriteLine("toast: " + text);
    }

    public class PopupMenu
    {
        /// <summary>
        /// The anchor, gravity and style arguments are ignored; Show does not place the menu by its
        /// anchor but makes it the phone's open menu.
        /// </summary>
        public PopupMenu(Context context, View anchor) { }
        public PopupMenu(Context context, View anchor, GravityFlags gravity, int popupStyleAttr, int popupStyleRes) { }

        public IMenu Menu { get; } = new SimpleMenu();
        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;
        public event EventHandler<DismissEventArgs> DismissEvent;

        public void Inflate(int menuRes) => new MenuInflater(null).Inflate(menuRes, Menu);

        public void Show()
        {
            var menu = (SimpleMenu)Menu;
            menu.Selected = item =>
            {
                MenuItemClick?.Invoke(this, new MenuItemClickEventArgs { Item = item });
                return true;
            };
            menu.Dismissed = () => DismissEvent?.Invoke(this, new DismissEventArgs());
            Platform.OpenMenu = menu;
        }

        public class MenuItemClickEventArgs : EventArgs
        {
            public IMenuItem Item { get; set; }
        }

        public class DismissEventArgs : EventArgs { }
    }
}
