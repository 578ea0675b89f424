// Stand-in of the Android support libraries (v4, v7 AppCompat and RecyclerView, design): only
// what the app calls. The drawer opens only when the person swipes it open; the device picks its
// items directly.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android.Support.V4.App
{
    public class Fragment : Android.App.Fragment { }

    public class FragmentActivity : Activity
    {
        public Android.App.FragmentManager SupportFragmentManager => FragmentManager;
    }
}

namespace Android.Support.V4.Widget
{
    public class DrawerLayout : ViewGroup
    {
        public DrawerLayout(Context context) : base(context) { }
        bool open;
        /// <summary>
        /// The listener is ignored here, unlike the support library, which calls it as the drawer
        /// opens and closes; IsDrawerOpen ignores its gravity.
        /// </summary>
        public void SetDrawerListener(object listener) { }
        public bool IsDrawerOpen(int gravity) => open;
        public void CloseDrawers() => open = false;

        /// <summary>The person's swipe from the edge: the drawer opens.</summary>
        public void Swipe() => open = true;
    }

    public class SwipeRefreshLayout : ViewGroup
    {
        public SwipeRefreshLayout(Context context) : base(context) { }
        public bool Refreshing { get; set; }
        public event EventHandler Refresh;
        public void SetColorSchemeResources(params int[] colorResIds) { }

        /// <summary>The person's swipe down: the spinner shows and Refresh is raised.</summary>
        public void Pull()
        {
            Refreshing = true;
            Refresh?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace Android.Support.V7.App
{
    using Android.Support.V4.Widget;
    using Toolbar = Android.Support.V7.Widget.Toolbar;

    public class AppCompatActivity : V4.App.FragmentActivity
    {
        public ActionBar SupportActionBar { get; private set; }
        public void SetSupportActionBar(Toolbar toolbar) => SupportActionBar = new ActionBar(this);
    }

    public class ActionBar
    {
        readonly Activity activity;
        internal ActionBar(Activity activity) { this.activity = activity; }
        public void SetTitle(int resId) => activity.Title = activity.GetString(resId);
    }

    public class ActionBarDrawerToggle
    {
        /// <summary>
        /// Both members do nothing in this stub, unlike the support library's toggle, which draws
        /// the toolbar's drawer button and follows the drawer.
        /// </summary>
        public ActionBarDrawerToggle(Activity activity, DrawerLayout drawerLayout, Toolbar toolbar, int openDrawerContentDescRes, int closeDrawerContentDescRes) { }
        public void SyncState() { }
    }
}

namespace Android.Support.V7.Widget
{
    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context) : base(context) { }
    }

    /// <summary>
    /// Its rows are its children: holders made once by the adapter and bound again at each change.
    /// </summary>
    public class RecyclerView : ViewGroup
    {
        readonly List<ViewHolder> holders = new List<ViewHolder>();
        Adapter adapter;

        public RecyclerView(Context context) : base(context) { }

        /// <summary>
        /// The layout manager is ignored: Layout binds every item at once with view type 0, unlike
        /// the library, which binds only the rows its layout manager places in view.
        /// </summary>
        public void SetLayoutManager(LayoutManager layout) { }
        public Adapter GetAdapter() => adapter;

        public void SetAdapter(Adapter adapter)
        {
            this.adapter = adapter;
            adapter.recycler = this;
            Layout();
        }

        void Layout()
        {
            RemoveAllViews();
            for (int i = 0; i < adapter.ItemCount; i++)
            {
                if (i == holders.Count)
                    holders.Add(adapter.OnCreateViewHolder(this, 0));
                adapter.OnBindViewHolder(holders[i], i);
                AddView(holders[i].ItemView);
            }
        }

        public abstract class Adapter
        {
            internal RecyclerView recycler;
            public abstract int ItemCount { get; }
            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
            public abstract void OnBindViewHolder(ViewHolder holder, int position);
            public void NotifyDataSetChanged() => recycler?.Layout();
        }

        public abstract class ViewHolder
        {
            protected ViewHolder(View itemView) { ItemView = itemView; }
            public View ItemView { get; }
        }

        public abstract class LayoutManager { }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public LinearLayoutManager(Context context) { }
    }
}

namespace Android.Support.Design.Widget
{
    public class NavigationView : FrameLayout
    {
        public NavigationView(Context context) : base(context)
        {
            ((SimpleMenu)Menu).Selected = item =>
            {
                NavigationItemSelected?.Invoke(this, new NavigationItemSelectedEventArgs(true, item));
                return true;
            };
        }

        public IMenu Menu { get; } = new SimpleMenu();
        public event EventHandler<NavigationItemSelectedEventArgs> NavigationItemSelected;

        public class NavigationItemSelectedEventArgs : EventArgs
        {
            public NavigationItemSelectedEventArgs(bool handled, IMenuItem menuItem) { Handled = handled; MenuItem = menuItem; }
            public bool Handled { get; set; }
            public IMenuItem MenuItem { get; }
        }
    }
}
