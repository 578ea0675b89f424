// Stand-in of Android.App: activities, fragments, services and notifications, run by Platform,
// the stand-in's part of the phone's system, on the main looper.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Views;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public Content.PM.ScreenOrientation ScreenOrientation { get; set; }
        public Content.PM.ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute { }

    public enum Result { Canceled = 0, Ok = -1 }

    public class Activity : Context
    {
        internal Activity caller;
        internal int requestCode = -1;
        internal bool resumed, stopped;

        public Activity()
        {
            FragmentManager = new FragmentManager(this);
            Title = GetType().GetCustomAttribute<ActivityAttribute>()?.Label;
        }

        public Intent Intent { get; internal set; }
        public string Title { get; set; }
        public FragmentManager FragmentManager { get; }
        public View ContentView { get; private set; }
        /// <summary>The options menu, made when the activity is first resumed.</summary>
        public IMenu OptionsMenu { get; private set; }
        public LayoutInflater LayoutInflater => new LayoutInflater(this);
        public MenuInflater MenuInflater => new MenuInflater(this);

        protected internal virtual void OnCreate(Bundle savedInstanceState) { }
        protected internal virtual void OnResume() { }
        protected internal virtual void OnPause() { }
        protected internal virtual void OnStop() { }
        protected internal virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public virtual void OnBackPressed()
        {
            if (FragmentManager.BackStackEntryCount > 0)
                FragmentManager.PopBackStack();
            else
                Finish();
        }

        public void SetContentView(int layoutResID) => ContentView = LayoutInflater.Inflate(layoutResID, null);
        public T FindViewById<T>(int id) where T : View => ContentView?.FindViewById<T>(id);
        public void StartActivityForResult(Intent intent, int requestCode) => Platform.StartActivity(this, intent, requestCode);
        public void Finish() => Platform.Finish(this);
        public void FinishAffinity() => Platform.FinishAffinity();
        public void Recreate() => Platform.Recreate(this);

        internal void Resume()
        {
            stopped = false;
            resumed = true;
            OnResume();
            if (OptionsMenu == null)
            {
                var menu = new SimpleMenu { Selected = OnOptionsItemSelected };
                OnCreateOptionsMenu(menu);
                OptionsMenu = menu;
            }
        }

        internal void Stop()
        {
            if (resumed)
            {
                resumed = false;
                OnPause();
            }
            if (!stopped)
            {
                stopped = true;
                OnStop();
            }
        }
    }

    public class Fragment : IOnCreateContextMenuListener
    {
        internal bool created;

        public Activity Activity { get; internal set; }
        public Context Context => Activity;
        public Resources Resources => Activity.Resources;

        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public void RegisterForContextMenu(View view) => view.ContextMenuListener = this;
        public virtual void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo) { }
        public virtual bool OnContextItemSelected(IMenuItem item) => false;
    }

    public class FragmentManager
    {
        readonly Activity activity;
        readonly Dictionary<int, Fragment> shown = new Dictionary<int, Fragment>();
        readonly Stack<FragmentTransaction> backStack = new Stack<FragmentTransaction>();

        internal FragmentManager(Activity activity) { this.activity = activity; }

        public int BackStackEntryCount => backStack.Count;
        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

        /// <summary>
        /// Pops and undoes the top transaction at once, unlike Android, whose PopBackStack is
        /// asynchronous and runs later on the main thread.
        /// </summary>
        public void PopBackStack()
        {
            if (backStack.Count > 0)
                foreach (var op in backStack.Pop().ops.AsEnumerable().Reverse())
                    Show(op.container, op.previous, true);
        }

        internal void Run(FragmentTransaction transaction)
        {
            foreach (var op in transaction.ops)
            {
                op.previous = shown.GetValueOrDefault(op.container);
                Show(op.container, op.fragment, op.replace);
            }
            if (transaction.toBackStack)
                backStack.Push(transaction);
        }

        void Show(int container, Fragment fragment, bool replace)
        {
            var frame = activity.FindViewById<ViewGroup>(container);
            if (replace)
                frame.RemoveAllViews();
            shown[container] = fragment;
            if (fragment == null)
                return;
            fragment.Activity = activity;
            if (!fragment.created)
            {
                fragment.created = true;
                fragment.OnCreate(null);
            }
            var view = fragment.OnCreateView(activity.LayoutInflater, frame, null);
            if (view != null)
                frame.AddView(view);
        }
    }

    public class FragmentTransaction
    {
        internal class Op { public int container; public Fragment fragment, previous; public bool replace; }
        internal readonly List<Op> ops = new List<Op>();
        internal bool toBackStack;
        readonly FragmentManager manager;

        internal FragmentTransaction(FragmentManager manager) { this.manager = manager; }

        public FragmentTransaction Add(int containerViewId, Fragment fragment) => With(containerViewId, fragment, false);
        public FragmentTransaction Replace(int containerViewId, Fragment fragment) => With(containerViewId, fragment, true);
        public FragmentTransaction AddToBackStack(string name) { toBackStack = true; return this; }

        /// <summary>As on Android, the transaction runs later on the main looper.</summary>
        public int Commit()
        {
            Looper.MainLooper.Post(_ => manager.Run(this), null);
            // Always 0 here; Android returns the back stack entry's id when AddToBackStack was
            // called, and otherwise a negative number.
            return 0;
        }

        FragmentTransaction With(int container, Fragment fragment, bool replace)
        {
            ops.Add(new Op { container = container, fragment = fragment, replace = replace });
            return this;
        }
    }

    public enum StartCommandFlags { None = 0 }
    public enum StartCommandResult { Sticky = 1 }

    public class Service : Context
    {
        public virtual void OnCreate() { }
        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.Sticky;
    }

    public class Notification
    {
        public string Title, Text;
        public bool AutoCancel;
        public PendingIntent ContentIntent;

        public override string ToString() => Title + ": " + Text;

        public class Builder
        {
            readonly Notification notification = new Notification();
            public Builder(Context context) { }
            public Builder SetContentTitle(string title) { notification.Title = title; return this; }
            public Builder SetContentText(string text) { notification.Text = text; return this; }
            /// <summary>
            /// The icon is ignored here; on Android it is the small icon shown in the status bar.
            /// </summary>
            public Builder SetSmallIcon(int icon) => this;
            public Builder SetAutoCancel(bool autoCancel) { notification.AutoCancel = autoCancel; return this; }
            public Builder SetContentIntent(PendingIntent intent) { notification.ContentIntent = intent; return this; }
            public Notification Build() => notification;
        }
    }

    public class NotificationManager
    {
        public void Notify(int id, Notification notification)
        {
            Platform.Notifications[id] = notification;
            Console.WriteLine("notification " + id + ": " + notification);
        }
    }

    public enum PendingIntentFlags { UpdateCurrent = 134217728 }

    public class PendingIntent
    {
        public Intent Intent { get; private set; }
        /// <summary>
        /// Request code and flags are ignored and each call makes a new PendingIntent, unlike
        /// Android, where an equal intent with the same request code yields the same PendingIntent
        /// and UpdateCurrent replaces its extras.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent { Intent = intent };
    }

    /// <summary>
    /// The stand-in's part of the phone's system: it starts the app from its launcher activity,
    /// keeps the task's activities, runs their lifecycle, its services and menus, and keeps the
    /// posted notifications. Everything here runs on the main looper.
    /// </summary>
    public static class Platform
    {
        static readonly Dictionary<System.Type, Service> services = new Dictionary<System.Type, Service>();

        public static Assembly App { get; private set; }
        public static Resources Resources { get; private set; }
        public static readonly List<Activity> Activities = new List<Activity>();
        public static readonly SortedDictionary<int, Notification> Notifications = new SortedDictionary<int, Notification>();
        public static Activity Front => Activities.LastOrDefault();
        /// <summary>Whether the app is in front; Home puts it in the background.</summary>
        public static bool Visible { get; private set; }
        /// <summary>The popup or context menu on screen, if any.</summary>
        public static SimpleMenu OpenMenu { get; set; }

        public static void Launch(Assembly app)
        {
            App = app;
            Resources = new Resources(app);
            Visible = true;
            Start(new Intent(null, app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)));
        }

        /// <summary>Starts an activity from outside the app (as `am start` does), with the app in front.</summary>
        public static void Start(Intent intent)
        {
            Visible = true;
            StartActivity(null, intent, -1);
        }

        public static void Home()
        {
            Visible = false;
            Front?.Stop();
        }

        public static void Resume()
        {
            Visible = true;
            if (Front != null && !Front.resumed)
                Front.Resume();
        }

        /// <summary>A tap on a notification: it starts its intent, with the app in front.</summary>
        public static void Open(int id)
        {
            var notification = Notifications[id];
            if (notification.AutoCancel)
                Notifications.Remove(id);
            Start(notification.ContentIntent.Intent);
        }

        internal static void StartActivity(Context from, Intent intent, int requestCode)
        {
            // Without a component the intent is only printed; on Android an implicit intent is
            // matched against the installed apps' intent filters, and when nothing matches
            // StartActivity throws ActivityNotFoundException.
            if (intent.Component == null)
            {
                Console.WriteLine(intent.Action == Intent.ActionChooser
                    ? "chooser: " + intent.Extras.GetString("android.intent.extra.TITLE") + " for " + intent.Extras["android.intent.extra.INTENT"] + " (no other app is on this phone)"
                    : "no app on this phone for " + intent);
                return;
            }
            Console.WriteLine("started: " + intent);
            Looper.MainLooper.Post(_ =>
            {
                var previous = Front;
                previous?.Stop();
                Activities.Add(Create(intent.Component, intent, from as Activity, requestCode));
                if (Visible)
                    Front.Resume();
            }, null);
        }

        static Activity Create(System.Type type, Intent intent, Activity caller, int requestCode)
        {
            var activity = (Activity)Activator.CreateInstance(type);
            activity.Intent = intent;
            activity.caller = caller;
            activity.requestCode = requestCode;
            activity.OnCreate(null);
            return activity;
        }

        internal static void Finish(Activity activity)
        {
            bool wasFront = activity == Front;
            if (!Activities.Remove(activity))
                return;
            activity.Stop();
            // Always reports Canceled with no data, as these activities have no SetResult; on
            // Android the caller gets the code and data that the finished activity set.
            if (activity.caller != null && activity.requestCode >= 0)
                activity.caller.OnActivityResult(activity.requestCode, Result.Canceled, null);
            if (Front == null)
                Console.WriteLine("app closed");
            else if (wasFront && Visible)
                Front.Resume();
        }

        internal static void FinishAffinity()
        {
            while (Front != null)
            {
                var activity = Front;
                Activities.Remove(activity);
                activity.Stop();
            }
            Console.WriteLine("app closed");
        }

        internal static void Recreate(Activity old)
        {
            bool wasResumed = old.resumed;
            old.Stop();
            int index = Activities.IndexOf(old);
            // The new instance gets OnCreate(null), unlike Android, which passes the state saved
            // from the old instance.
            var activity = Create(old.GetType(), old.Intent, old.caller, old.requestCode);
            Activities[index] = activity;
            if (wasResumed)
                activity.Resume();
        }

        internal static void StartService(Intent intent)
        {
            Looper.MainLooper.Post(_ =>
            {
                if (!services.TryGetValue(intent.Component, out var service))
                {
                    services[intent.Component] = service = (Service)Activator.CreateInstance(intent.Component);
                    service.OnCreate();
                }
                // startId is the number of distinct services here, not, as on Android, a number
                // that grows with every start request.
                service.OnStartCommand(intent, StartCommandFlags.None, services.Count);
            }, null);
        }
    }
}
