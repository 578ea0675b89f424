// Stand-in of the Android platform's OS, content, resource and file types: only what the app
// calls, doing the platform's part on this machine (the main looper, extras, resources read from
// the app's resource files, external storage under EXTERNAL_STORAGE).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Android.App;
using Android.Content.Res;

namespace Android.OS
{
    public class Bundle : Dictionary<string, object>
    {
        public string GetString(string key) => TryGetValue(key, out var value) ? value as string : null;
        public int GetInt(string key) => TryGetValue(key, out var value) && value is int number ? number : 0;
    }

    public class Vibrator
    {
        public void Vibrate(long milliseconds) => Console.WriteLine("vibrate: " + milliseconds + " ms");
    }

    public static class Environment
    {
        public const string DirectoryPictures = "Pictures";
        public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(System.Environment.GetEnvironmentVariable("EXTERNAL_STORAGE") ?? "/sdcard");
        public static Java.IO.File GetExternalStoragePublicDirectory(string type) => new Java.IO.File(ExternalStorageDirectory.AbsolutePath + "/" + type);
    }

    public class Handler
    {
        /// <summary>
        /// Always the main looper, unlike Android, whose parameterless Handler binds to the looper
        /// of the thread that creates it and throws on a thread without one.
        /// </summary>
        readonly Looper looper = Looper.MainLooper;

        public bool PostDelayed(Action action, long delayMillis)
        {
            Task.Delay((int)delayMillis).ContinueWith(_ => looper.Post(state => action(), null));
            return true;
        }
    }

    /// <summary>
    /// The main looper: one UI thread that runs posted work in order, as the SynchronizationContext
    /// that awaits and WebClient's events come back to. It counts what is queued, running or
    /// awaited (async void methods and WebClient's operations), so that WaitIdle can tell when the
    /// app has settled. An exception that reaches it is printed as the app's crash.
    /// </summary>
    public class Looper : SynchronizationContext
    {
        public static readonly Looper MainLooper = new Looper();
        readonly BlockingCollection<(SendOrPostCallback, object)> queue = new BlockingCollection<(SendOrPostCallback, object)>();
        readonly Thread thread;
        int busy;

        Looper()
        {
            thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var (callback, state) in queue.GetConsumingEnumerable())
            {
                try { callback(state); }
                catch (Exception e) { Console.WriteLine("FATAL EXCEPTION: " + e); }
                finally { OperationCompleted(); }
            }
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            OperationStarted();
            queue.Add((d, state));
        }

        /// <summary>Runs d on the UI thread and waits for it.</summary>
        public override void Send(SendOrPostCallback d, object state)
        {
            if (Thread.CurrentThread == thread)
            {
                d(state);
                return;
            }
            using var done = new ManualResetEventSlim();
            Post(s => { try { d(s); } finally { done.Set(); } }, state);
            done.Wait();
        }

        public override void OperationStarted() => Interlocked.Increment(ref busy);

        public override void OperationCompleted()
        {
            lock (queue)
            {
                if (Interlocked.Decrement(ref busy) == 0)
                    Monitor.PulseAll(queue);
            }
        }

        /// <summary>Waits until nothing is queued, running or awaited; false when time ran out.</summary>
        public bool WaitIdle(int milliseconds)
        {
            var end = DateTime.UtcNow.AddMilliseconds(milliseconds);
            lock (queue)
            {
                while (Volatile.Read(ref busy) > 0)
                {
                    var left = end - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero || !Monitor.Wait(queue, left))
                        return Volatile.Read(ref busy) == 0;
                }
                return true;
            }
        }
    }
}

namespace Android.Content
{
    public abstract class Context
    {
        public const string VibratorService = "vibrator";
        public const string NotificationService = "notification";

        public Resources Resources => Platform.Resources;
        public string GetString(int resId) => Resources.GetString(resId);
        public void StartActivity(Intent intent) => Platform.StartActivity(this, intent, -1);
        public void StartService(Intent service) => Platform.StartService(service);
        /// <summary>
        /// Only printed here; on Android the broadcast reaches the registered receivers.
        /// </summary>
        public void SendBroadcast(Intent intent) => Console.WriteLine("broadcast: " + intent);
        public object GetSystemService(string name) => name == VibratorService ? new OS.Vibrator() : name == NotificationService ? new NotificationManager() : null;
    }

    public class Intent
    {
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ActionMediaScannerScanFile = "android.intent.action.MEDIA_SCANNER_SCAN_FILE";
        public const string ExtraStream = "android.intent.extra.STREAM";
        readonly OS.Bundle extras = new OS.Bundle();

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(Context packageContext, System.Type type) { Component = type; }

        public System.Type Component { get; }
        public string Action { get; private set; }
        public string Type { get; private set; }
        public Net.Uri Data { get; private set; }
        public OS.Bundle Extras => extras.Count == 0 ? null : extras;

        public Intent PutExtra(string name, object value) { extras[name] = value; return this; }
        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetType(string type) { Type = type; return this; }
        public Intent SetData(Net.Uri data) { Data = data; return this; }

        public static Intent CreateChooser(Intent target, string title) =>
            new Intent(ActionChooser).PutExtra("android.intent.extra.INTENT", target).PutExtra("android.intent.extra.TITLE", title);

        public override string ToString() =>
            string.Join(" ", new[] { Component?.Name, Action, Type, Data?.ToString() }.Where(s => s != null).Concat(extras.Select(e => e.Key + "=" + e.Value)));
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation { Unspecified = -1, Portrait = 1 }

    [Flags]
    public enum ConfigChanges { Orientation = 128, ScreenSize = 1024 }
}

namespace Android.Content.Res
{
    /// <summary>
    /// The app's resources: the ids of the Resource class that its ResourceDesigner attribute
    /// names, and the resource files copied beside the app under Resources/.
    /// </summary>
    public class Resources
    {
        readonly string folder;
        readonly XElement values;
        readonly Dictionary<int, string> names = new Dictionary<int, string>();
        readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        public Resources(Assembly app)
        {
            folder = Path.Combine(Path.GetDirectoryName(app.Location), "Resources");
            values = XDocument.Load(Path.Combine(folder, "values", "strings.xml")).Root;
            var designer = app.GetCustomAttribute<Runtime.ResourceDesignerAttribute>();
            foreach (var kind in app.GetType(designer.FullName).GetNestedTypes())
                foreach (var field in kind.GetFields().Where(f => f.IsLiteral))
                {
                    var name = kind.Name.ToLowerInvariant() + "/" + field.Name;
                    names[(int)field.GetValue(null)] = name;
                    ids[name] = (int)field.GetValue(null);
                }
        }

        /// <summary>"id/title" for the id of title, or null.</summary>
        public string NameOf(int id) => names.TryGetValue(id, out var name) ? name : null;

        /// <summary>The id of a reference such as "@+id/title" or "@menu/photoMenu", or 0.</summary>
        public int Find(string reference) =>
            reference != null && ids.TryGetValue(reference.TrimStart('@').Replace("+", ""), out var id) ? id : 0;

        public XElement Xml(int id) => XDocument.Load(Path.Combine(folder, NameOf(id) + ".xml")).Root;

        public string GetString(int id) => Value("string", id).Value;

        public string[] GetStringArray(int id) => Value("string-array", id).Elements("item").Select(item => item.Value).ToArray();

        /// <summary>A text attribute: "@string/name" is looked up, anything else is itself.</summary>
        public string Text(string value) => value != null && value.StartsWith("@string/") ? GetString(Find(value)) : value;

        XElement Value(string tag, int id) =>
            values.Elements(tag).First(e => (string)e.Attribute("name") == NameOf(id).Split('/')[1]);
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class ResourceDesignerAttribute : Attribute
    {
        public ResourceDesignerAttribute(string fullName) { FullName = fullName; }
        public string FullName { get; }
        public bool IsApplication { get; set; }
    }
}

namespace Android
{
    public static class Resource
    {
        public static class Id
        {
            public const int Home = 16908332;
        }
    }
}

namespace Android.Net
{
    public class Uri
    {
        readonly string text;
        Uri(string text) { this.text = text; }
        public static Uri Parse(string uriString) => new Uri(uriString);
        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + file.AbsolutePath);
        public override string ToString() => text;
    }
}

namespace Android.Graphics
{
    public class Bitmap { }
}

namespace Android.Graphics.Drawables
{
    public class Drawable { }
}

namespace Android.Util
{
    /// <summary>
    /// Empty here, where Android's Log has logging methods.
    /// </summary>
    public static class Log { }
}

namespace Java.IO
{
    public class File
    {
        readonly string path;
        public File(string path) { this.path = path; }
        public string AbsolutePath => Path.GetFullPath(path).TrimEnd('/');
        public bool Exists() => System.IO.File.Exists(path) || Directory.Exists(path);
        /// <summary>
        /// True also when the directory already existed, unlike Java's mkdirs, which then returns
        /// false.
        /// </summary>
        public bool Mkdirs() => Directory.CreateDirectory(path).Exists;
        public override string ToString() => path;
    }
}
