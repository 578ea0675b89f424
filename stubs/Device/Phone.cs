// Stand-in of the phone: it starts the app from its launcher activity on the stand-in Android
// platform, runs the main looper, and takes typed commands for what a person does on a phone,
// printing what the phone shows. Each command runs on the UI thread; the phone then waits until
// the app has settled (its awaits, downloads and posted work are done).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace MelvoRo.Stubs
{
    public class Phone
    {
        const string Help = "commands: screen | nav ITEM | tap ID [ROW] | hold ID [ROW] | choose ITEM | pull | drawer | back | home | resume | notifications | open N | start ACTIVITY [key=value ...] | wait SECONDS | quit";

        public static void Main(string[] args)
        {
            var phone = new Phone(Assembly.Load(args.Length > 0 ? args[0] : "MelvoRo.Droid"));
            Console.WriteLine(Help);
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                if (Console.IsInputRedirected)
                    Console.WriteLine("> " + line);
                phone.Do(line);
            }
        }

        public Phone(Assembly app)
        {
            Run(() => Platform.Launch(app));
        }

        /// <summary>Runs one typed command and waits until the app has settled.</summary>
        public void Do(string line)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return;
            if (words[0] == "wait")
            {
                Thread.Sleep((int)(double.Parse(words[1]) * 1000));
                Run(() => { });
            }
            else
                Run(() => Command(words[0], words.Skip(1).ToArray()));
        }

        static void Run(Action action)
        {
            Looper.MainLooper.Send(_ =>
            {
                try { action(); }
                catch (DeviceError e) { Console.WriteLine("error: " + e.Message); }
            }, null);
            if (!Looper.MainLooper.WaitIdle(30000))
                Console.WriteLine("(the app is still busy)");
        }

        static void Command(string command, string[] args)
        {
            var front = Platform.Front;
            if (front == null && command != "start" && command != "notifications" && command != "open")
                throw new DeviceError("the app is not running");
            switch (command)
            {
                case "screen":
                    Screen(front);
                    break;
                case "nav":
                    if (!First<NavigationView>(front).Menu.PerformIdentifierAction(ItemId(args[0]), 0))
                        throw new DeviceError("no drawer item " + args[0]);
                    break;
                case "tap":
                    Find(front, args).PerformClick();
                    break;
                case "hold":
                    Find(front, args).PerformLongClick();
                    break;
                case "choose":
                    var menu = Platform.OpenMenu ?? (SimpleMenu)front.OptionsMenu;
                    var item = menu.All().FirstOrDefault(i => i.Visible && (i.TitleFormatted == args[0] || Name(i.ItemId) == args[0]))
                        ?? throw new DeviceError("no menu item " + args[0]);
                    Platform.OpenMenu = null;
                    item.Perform();
                    menu.Dismissed?.Invoke();
                    break;
                case "pull":
                    First<SwipeRefreshLayout>(front).Pull();
                    break;
                case "drawer":
                    First<DrawerLayout>(front).Swipe();
                    break;
                case "back":
                    if (Platform.OpenMenu != null)
                    {
                        Platform.OpenMenu.Dismissed?.Invoke();
                        Platform.OpenMenu = null;
                    }
                    else
                        front.OnBackPressed();
                    break;
                case "home":
                    Platform.Home();
                    break;
                case "resume":
                    Platform.Resume();
                    break;
                case "notifications":
                    foreach (var posted in Platform.Notifications)
                        Console.WriteLine("notification " + posted.Key + ": " + posted.Value);
                    break;
                case "open":
                    if (!Platform.Notifications.ContainsKey(int.Parse(args[0])))
                        throw new DeviceError("no notification " + args[0]);
                    Platform.Open(int.Parse(args[0]));
                    break;
                case "start":
                    var type = Platform.App.GetTypes().FirstOrDefault(t => t.Name == args[0] && typeof(Activity).IsAssignableFrom(t))
                        ?? throw new DeviceError("no activity " + args[0]);
                    var intent = new Intent(null, type);
                    foreach (var extra in args.Skip(1).Select(a => a.Split('=', 2)))
                        intent.PutExtra(extra[0], int.TryParse(extra[1], out var number) ? number : extra[1]);
                    Platform.Start(intent);
                    break;
                default:
                    throw new DeviceError(Help);
            }
        }

        static void Screen(Activity front)
        {
            Console.WriteLine("screen: " + front.GetType().Name + " \"" + front.Title + "\"");
            if (front.ContentView != null)
                Print(front.ContentView, "  ", "");
            foreach (var item in ((SimpleMenu)front.OptionsMenu)?.Items.Where(i => i.Visible) ?? Enumerable.Empty<SimpleMenu>())
                Console.WriteLine("  option " + Name(item.ItemId) + ": " + item.TitleFormatted);
            if (Platform.OpenMenu != null)
            {
                Console.WriteLine("  menu: " + Platform.OpenMenu.HeaderTitle);
                PrintMenu(Platform.OpenMenu, "    ");
            }
        }

        static void Print(View view, string indent, string label)
        {
            var line = indent + label + view.GetType().Name + (view.Id != 0 ? " #" + Name(view.Id) : "");
            if (view is CheckBox box)
                line += box.Checked ? " [x]" : " [ ]";
            if (view is TextView text && text.Text != null)
                line += " \"" + text.Text + "\"";
            if (view is DrawerLayout drawer)
                line += drawer.IsDrawerOpen(0) ? " (open)" : " (closed)";
            if (view is ImageView image)
                line += " <" + image.Picture + ">";
            Console.WriteLine(line);
            if (view is NavigationView navigation)
                PrintMenu((SimpleMenu)navigation.Menu, indent + "  ");
            else if (view is ViewGroup group)
                for (int i = 0; i < group.ChildCount; i++)
                    Print(group.GetChildAt(i), indent + "  ", IsList(view) ? "row " + i + ": " : "");
        }

        static void PrintMenu(SimpleMenu menu, string indent)
        {
            foreach (var item in menu.Items.Where(i => i.Visible))
            {
                Console.WriteLine(indent + Name(item.ItemId) + ": " + item.TitleFormatted);
                PrintMenu(item, indent + "  ");
            }
        }

        static bool IsList(View view) => view is AdapterView || view is RecyclerView;

        /// <summary>The view with this id name; with a row, that row of a list, or else the row-th view of that id.</summary>
        static View Find(Activity front, string[] args)
        {
            var views = All(front.ContentView).Where(v => v.Id != 0 && Name(v.Id) == args[0]).ToList();
            if (views.Count == 0)
                throw new DeviceError("no view " + args[0]);
            int row = args.Length > 1 ? int.Parse(args[1]) : -1;
            var rows = IsList(views[0]) && row >= 0 ? Enumerable.Range(0, ((ViewGroup)views[0]).ChildCount).Select(((ViewGroup)views[0]).GetChildAt).ToList() : views;
            if (row >= rows.Count)
                throw new DeviceError("no row " + row + " of " + args[0]);
            return rows[Math.Max(row, 0)];
        }

        static T First<T>(Activity front) where T : View =>
            All(front.ContentView).OfType<T>().FirstOrDefault() ?? throw new DeviceError("no " + typeof(T).Name + " on screen");

        static IEnumerable<View> All(View view)
        {
            if (view == null)
                yield break;
            yield return view;
            if (view is ViewGroup group)
                for (int i = 0; i < group.ChildCount; i++)
                    foreach (var child in All(group.GetChildAt(i)))
                        yield return child;
        }

        /// <summary>A resource id's name, or the number (a classroom's ServerId, a context menu's index).</summary>
        static string Name(int id) => Platform.Resources.NameOf(id)?.Split('/')[1] ?? id.ToString();

        static int ItemId(string item) => int.TryParse(item, out var id) ? id : Platform.Resources.Find("@id/" + item);

        class DeviceError : Exception
        {
            public DeviceError(string message) : base(message) { }
        }
    }
}
