using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.OS;
using Android.Support.V7.Widget;
using MelvoRo.BL.Managers;
using MelvoRo.Droid;
using MelvoRo.Droid.Adapters;
using MelvoRo.Stubs;
using Xunit;
using static MelvoRo.Tests.TestServer;

namespace MelvoRo.Tests
{
    /// <summary>
    /// Each job as a person runs it on the stand-in phone, from the app's launcher activity, against
    /// the stub school server, from an empty database.
    /// </summary>
    public class PhoneTests
    {
        /// <summary>
        /// Set only by Launch; Do throws on a null phone if Launch has not run.
        /// </summary>
        Phone phone;

        public PhoneTests()
        {
            Reset();
            // Activity 1 is written as two days old and activity 2 as today's; the feed test
            // expects activity 2 in row 0, so the feed shows the newest first.
            Write("school", Activity(1, Day(2)), Activity(2, Day(0)));
            Write("school_notifications", Notice(1, Day(1)));
            Write("schedule", Schedule(1, Day(1)));
            // Classroom 12 is written before 11, yet the picker test expects 11 (first B) in row
            // 0, so the list order is not this write order.
            Write("class_rooms", ClassRoom(12, 2, "A", "second"), ClassRoom(11, 1, "B", "first"));
            // Homework 1 belongs to classroom 11 and homework 2 to 12; the duty is written with
            // %20 and is expected to show as "read page 1".
            Write("home_work", Homework(1, 11, Day(1), duty: "read%20page%201"), Homework(2, 12, Day(1)));
        }

        /// <summary>Starts the app anew, as after a fresh install, and returns what the phone printed.</summary>
        string Launch() => Capture(() =>
        {
            // Platform is static, so its activity stack outlives a test; clearing it on the main
            // looper, the thread the phone's commands run on, starts every test with no activity
            // left over.
            Looper.MainLooper.Send(_ => Platform.Activities.Clear(), null);
            phone = new Phone(Assembly.Load("MelvoRo.Droid"));
        });

        /// <summary>
        /// Each phone.Do waits until the app settles before the next command, so the returned text
        /// holds all their output in order.
        /// </summary>
        string Do(params string[] commands) => Capture(() => Array.ForEach(commands, phone.Do));

        static string Capture(Action action)
        {
            var output = new StringWriter();
            var console = Console.Out;
            // finally puts the console back even when the action throws, so a failing step does
            // not leave later tests writing into this StringWriter.
            Console.SetOut(output);
            try { action(); }
            finally { Console.SetOut(console); }
            return output.ToString();
        }

        [Fact]
        public void TheAppOpensOnTheActivityFeedWithTheDrawer()
        {
            Launch();
            var screen = Do("screen");
            Assert.Contains("screen: MainActivity \"Sample School\"", screen);
            // Each row nests deeper than the list, so the spaces are part of the check; the feed
            // shows the server's medium picture.
            Assert.Contains("row 0: LinearLayout\n              ImageViewAsync #Image <" + Url + "medium/p2.png>\n              TextView #Title \"activity 2\"\n              TextView #textViewCreatedAt \"Today\"", screen);
            Assert.Contains("TextView #Title \"activity 1\"\n              TextView #textViewCreatedAt \"" + DateTime.Today.AddDays(-2).ToLongDateString(), screen);
            // 1234 and 9 print as numbers because Phone.Name falls back to the id when no resource
            // has that id; with an empty database no classroom is chosen.
            Assert.Contains("1234: Classrooms\n        9: No classroom chosen\n      nav_groups: Choose classrooms", screen);
            Assert.DoesNotContain("FATAL", screen);
        }

        [Fact]
        public void PullOnTheHomeScreenBringsNewActivitiesAndDropsDeletedOnes()
        {
            Launch();
            // Activity 1 is now marked deleted and activity 3 is new, so after the pull the feed
            // must drop 1 and add 3.
            Write("school", Activity(1, Day(2), deleted: true), Activity(2, Day(0)), Activity(3, Day(0)));
            var screen = Do("pull", "screen");
            Assert.Contains("#Title \"activity 3\"", screen);
            Assert.Contains("#Title \"activity 2\"", screen);
            Assert.DoesNotContain("activity 1", screen);
            // The first Image view only vibrates and opens no menu, so the picture has its own
            // long-click handler.
            Assert.Equal("vibrate: 100 ms\n", Do("hold Image 0"));
        }

        [Fact]
        public void APictureOpensFullSize_AndItsMenuSavesAndSharesIt()
        {
            Launch();
            // A tap opens the full picture: the started activity receives the original-size url
            // under the key avatorUrl.
            Assert.Contains("started: ImageActivity avatorUrl=" + Url + "original/p2.png", Do("tap Image 0"));
            Assert.Contains("ImageViewAsync #fullImage <" + Url + "original/p2.png>", Do("screen"));
            Do("back");

            var saved = Do("hold Image 0", "choose Save");
            Assert.Contains("toast: Image was saved to the Gallery!", saved);
            // Single proves that Save wrote exactly one file, and its bytes must equal the
            // server's original picture.
            var file = Directory.GetFiles(Path.Combine(Home, "sdcard", "Madrasti")).Single();
            Assert.Equal(File.ReadAllBytes(Path.Combine(DataDir, "original", "p2.png")), File.ReadAllBytes(file));
            Assert.Contains("broadcast: android.intent.action.MEDIA_SCANNER_SCAN_FILE file://" + file, saved);

            Assert.Contains("chooser: Share Image for android.intent.action.SEND image/jpeg android.intent.extra.STREAM=file:///", Do("hold Image 0", "choose Share"));

            // The second file comes from the Share above; after this pull, saving and sharing the
            // held picture must add no file, show no toast and log no FATAL.
            Write("school", Activity(1, Day(2)), Activity(2, Day(0)), Activity(10, Day(0)));
            var missing = Do("pull", "hold Image 0", "choose Save", "hold Image 0", "choose Share");
            Assert.DoesNotContain("FATAL", missing);
            Assert.DoesNotContain("toast:", missing);
            Assert.Equal(2, Directory.GetFiles(Path.Combine(Home, "sdcard", "Madrasti")).Length);
        }

        [Fact]
        public void ALongPressOnTheListOpensItsContextMenu()
        {
            Launch();
            // With no row given, Find holds the RecyclerView itself, so its context menu opens
            // with no position.
            var menu = Do("hold recyclerView", "screen");
            Assert.Contains("vibrate: 100 ms", menu);
            // The menu items print as 0, 1 and 2 because their ids have no resource names.
            Assert.Contains("menu: Activity Post \n    0: Details\n    1: Share\n    2: Report", menu);
            // choose matches an item by its title as well as by its id name.
            Assert.Contains("toast: Selected for item", Do("choose Share"));
        }

        [Fact]
        public void NoticesAndTimetablesOpenFromTheDrawer_AndPullBringsNewItems()
        {
            Launch();
            // Day(1) is expected to show as "Yesterday" in the notices list.
            Assert.Contains("TextView #title \"notice 1\"\n              TextView #content \"details 1\"\n              TextView #date \"Yesterday\"", Do("nav nav_notifications", "screen"));
            Write("school_notifications", Notice(1, Day(1)), Notice(2, Day(0)));
            Assert.Contains("TextView #title \"notice 2\"", Do("pull", "screen"));

            Assert.Contains("ImageViewAsync #cardImage <" + Url + "medium/s1.png>\n              TextView #cardTag \"Yesterday\"", Do("nav nav_schedule", "screen"));
            Write("schedule", Schedule(1, Day(1)), Schedule(2, Day(0)));
            Assert.Contains("<" + Url + "medium/s2.png>", Do("pull", "screen"));
            // The schedule's save goes into the "Sample School" folder, not the feed's "Madrasti"
            // folder.
            Assert.Equal("vibrate: 100 ms\n", Do("hold cardImage 0"));
            Assert.Contains("toast: Image was saved to the Gallery!", Do("choose Save"));
            Assert.Single(Directory.GetFiles(Path.Combine(Home, "sdcard", "Sample School")));
            Write("schedule", Schedule(1, Day(1)), Schedule(2, Day(0)), Schedule(10, Day(0)));
            Assert.DoesNotContain("FATAL", Do("pull", "hold cardImage 0", "choose Save", "hold cardImage 0", "choose Share"));
            // Still one file: saving and sharing after schedule 10 arrives must write nothing.
            Assert.Single(Directory.GetFiles(Path.Combine(Home, "sdcard", "Sample School")));
        }

        [Fact]
        public void ThePickerChoosesAClassroomForTheDrawer()
        {
            Launch();
            var picker = Do("nav nav_groups", "screen");
            Assert.Contains("screen: GroupsActivity", picker);
            Assert.Contains("row 0: LinearLayout\n      TextView #title \"first B\"\n      CheckBox #ChosenChk [ ]\n    row 1: LinearLayout\n      TextView #title \"second A\"", picker);

            // Tapping row 0's checkbox both ticks it on screen and stores Chosen for classroom 11.
            Assert.Contains("CheckBox #ChosenChk [x]", Do("tap ChosenChk 0", "screen"));
            Assert.True(ClassRoomManager.GetClassRoomByServerId(11).Chosen);
            // Back returns to the main screen, whose drawer now lists classroom 11 under its title
            // in place of "No classroom chosen".
            Assert.Contains("1234: Classrooms\n        11:  واجبات الصف first B\n", Do("back", "screen"));
        }

        [Fact]
        public void AClassroomInTheDrawerOpensItsHomework()
        {
            // The classroom is saved as chosen before Launch, so the drawer holds item 11 from the
            // start; "nav 11" uses that number as the item id.
            ClassRoomManager.SaveClassRoom(new BL.ClassRoom { ServerId = 11, Grade = 1, GradeName = "first", Section = "B", Chosen = true });
            Launch();

            var homework = Do("nav 11", "screen");
            Assert.Contains("screen: MyGroupActivity \" واجبات الصف first B\"", homework);
            Assert.Contains("TextView #homeworkProgram \"program 1\"\n          TextView #homeworkDuty \"read page 1\"\n          TextView #homeworkDate \"Yesterday\"", homework);
            // Homework 2 belongs to classroom 12, so only classroom 11's homework may show.
            Assert.DoesNotContain("program 2", homework);
        }

        [Fact]
        public void AboutScreensAndLoginOpen()
        {
            Launch();
            Assert.Contains("TextView \"Sample School: a primary", Do("nav nav_about", "screen"));
            Assert.Contains("Pridetro made this app", Do("back", "nav nav_aboutPridetro", "screen"));
            // start opens an activity by its class name, as the Phone command allows.
            Assert.Contains("TextView \"Log in\"", Do("back", "start Login", "screen"));
        }

        [Fact]
        public void BackPopsTheScreensThenClosesTheApp()
        {
            Launch();
            Do("nav nav_notifications", "nav nav_schedule");
            Assert.Contains("#NotificationListView", Do("back", "screen"));
            Assert.Contains("#textViewCreatedAt", Do("back", "screen"));
            // With the drawer open, back only closes it: the same screen stays, with the drawer
            // shown closed; (?s) lets the pattern span lines.
            Assert.Matches(@"(?s)DrawerLayout #drawer_layout \(closed\).*#textViewCreatedAt", Do("drawer", "back", "screen"));
            Assert.Contains("app closed", Do("back"));
            // The last back leaves the app and empties the activity stack.
            Assert.Empty(Platform.Activities);
        }

        [Fact]
        public void ANewNoticeLeadsToANotificationOnlyWhileTheAppIsInTheBackground()
        {
            Launch();
            // Notifications are static too, so ones from earlier tests are cleared first.
            Looper.MainLooper.Send(_ => Platform.Notifications.Clear(), null);
            Do("nav nav_notifications");
            Write("school_notifications", Notice(1, Day(1)), Notice(2, Day(0)));
            // Eleven real seconds pass with the app in front; no notification may appear for the
            // new notice.
            Do("wait 11");
            Assert.Empty(Platform.Notifications);
            Assert.Contains("TextView #title \"notice 2\"", Do("pull", "screen"));

            Do("home");
            Write("school_notifications", Notice(1, Day(1)), Notice(2, Day(0)), Notice(3, Day(0)));
            // Polls for at most 25 seconds, one second at a time, and stops as soon as
            // notification 1 is posted.
            for (int i = 0; i < 25 && !Platform.Notifications.ContainsKey(1); i++)
                Do("wait 1");
            Assert.Contains("notification 1: Sample School: New notices from the school", Do("notifications"));
            Assert.Contains("TextView #title \"notice 3\"", Do("open 1", "screen"));

            // Phone passes serverId=11 as an int extra; the main screen must then open
            // MyGroupActivity on top, titled from className.
            Do("start MainActivity fromNotification=fromHomework serverId=11 className=first");
            Assert.Equal(new[] { "MainActivity", "MyGroupActivity" }, Platform.Activities.TakeLast(2).Select(a => a.GetType().Name));
            Assert.Contains("screen: MyGroupActivity \"first\"", Do("screen"));
        }

        [Fact]
        public void ATapOnARowOutsideItsPictureHandsItsPositionToItemClick()
        {
            Launch();
            int home = -1, schedule = -1;
            ((SchoolActivitiesAdapter)Platform.Front.FindViewById<RecyclerView>(Resource.Id.recyclerView).GetAdapter()).ItemClick += (s, position) => home = position;
            // "tap recyclerView 1" taps row 1 of the feed, not its picture.
            Do("tap recyclerView 1", "nav nav_schedule");
            ((ScheduleAdapter)Platform.Front.FindViewById<RecyclerView>(Resource.Id.recyclerView).GetAdapter()).ItemClick += (s, position) => schedule = position;
            var output = Do("tap recyclerView 0");
            // The feed reported row 1 and the schedule reported row 0, each from its own adapter.
            Assert.Equal((1, 0), (home, schedule));
            Assert.DoesNotContain("FATAL", output);
        }
    }
}
