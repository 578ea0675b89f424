/*
 * Prepares the process before any app code runs by giving it its own HOME, Documents folder and
 * external storage, and by pointing it at a local stub school server through SCHOOL_SERVER_LINK.
 * Tests then fill that server's data folder with one JSON file per feed, built from anonymous
 * records whose snake_case fields are the server's field names. Reset empties the feeds and every
 * table, and test parallelisation is turned off for the whole assembly because all tests share
 * this one server and one database.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using MelvoRo.DAL;
using MelvoRo.Stubs;
using Newtonsoft.Json;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace MelvoRo.Tests
{
    /// <summary>
    /// Gives the app a HOME and external storage of its own and starts the stub school server on a
    /// free 127.0.0.1 port, with a data folder that each test fills, before any app code runs.
    /// </summary>
    static class TestServer
    {
        /// <summary>
        /// Url is the server's base address and is also the prefix of the picture links in the
        /// records; DataDir is the folder the server reads from.
        /// </summary>
        public static string Url, DataDir, Home;
        static int port;
        static SchoolServer server;

        /// <summary>
        /// A module initializer runs before any other code in the test assembly, so the app reads
        /// these environment variables instead of the real ones.
        /// </summary>
        [ModuleInitializer]
        internal static void Init()
        {
            Home = Directory.CreateTempSubdirectory("melvoro").FullName;
            Directory.CreateDirectory(Path.Combine(Home, "Documents"));
            DataDir = Directory.CreateDirectory(Path.Combine(Home, "server")).FullName;
            Environment.SetEnvironmentVariable("HOME", Home);
            Environment.SetEnvironmentVariable("EXTERNAL_STORAGE", Path.Combine(Home, "sdcard"));
            // Binding to port 0 lets the system pick a free port; the probe is stopped at once so
            // that the server can bind that same port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/";
            Environment.SetEnvironmentVariable("SCHOOL_SERVER_LINK", Url);
            // The files p1 to p9 and s1 to s9 are written in both the medium and original folders;
            // each holds two bytes, its index and the folder name's length (6 or 8), so no two
            // files are the same.
            foreach (var size in new[] { "medium", "original" })
            {
                Directory.CreateDirectory(Path.Combine(DataDir, size));
                for (byte i = 1; i < 10; i++)
                    foreach (var name in new[] { "p", "s" })
                        File.WriteAllBytes(Path.Combine(DataDir, size, name + i + ".png"), new byte[] { i, (byte)size.Length });
            }
            Start();
        }

        public static void Start()
        {
            // Every Start builds a new server on the same port, so a Stop followed by a Start
            // keeps Url valid.
            server = new SchoolServer(DataDir, port);
            server.Start();
        }

        public static void Stop() => server.Stop();

        /// <summary>Replaces the records of one feed, e.g. "school" for school_feed.json.</summary>
        public static void Write(string feed, params object[] records) =>
            File.WriteAllText(Path.Combine(DataDir, feed + "_feed.json"), JsonConvert.SerializeObject(records));

        public static object Activity(int id, string day, bool deleted = false, int school = 5) =>
            new { school_id = school, activity_id = id, class_id = 11, pic_url = Url + "medium/p" + id + ".png", comment = "activity " + id, is_deleted = deleted, created_at = day };
        public static object Notice(int id, string day, bool deleted = false) =>
            new { school_id = 5, note_id = id, title = "notice " + id, details = "details " + id, is_deleted = deleted, created_at = day };
        public static object ClassRoom(int id, int grade, string section, string name = "grade") =>
            new { school_id = 5, id, grade, grade_name = name, section };
        public static object Homework(int id, int classId, string day, string requiredAt = "2026-12-20", string duty = "read%20page%201") =>
            new { school_id = 5, id, class_id = classId, program = "program " + id, duty, required_at = requiredAt, created_at = day };
        public static object Schedule(int id, string day, bool deleted = false) =>
            new { school_id = 5, schedule_id = id, class_id = 11, avator_url = Url + "medium/s" + id + ".png", is_deleted = deleted, created_at = day };

        /// <summary>
        /// The time is fixed at 09:00 on the day daysAgo days back and written in the sortable "s"
        /// form, so a test can place items on exact calendar days.
        /// </summary>
        public static string Day(int daysAgo) => DateTime.Today.AddDays(-daysAgo).AddHours(9).ToString("s");

        /// <summary>Empties the server's feeds and the app's database.</summary>
        public static void Reset()
        {
            // Every row is deleted through the repository, including rows flagged as deleted, so
            // each test starts with empty tables.
            foreach (var feed in new[] { "school", "school_notifications", "class_rooms", "home_work", "schedule" })
                Write(feed);
            foreach (var item in MadrastiRepository.GetSchoolActivities()) MadrastiRepository.DeleteSchoolActivity(item.ID);
            foreach (var item in MadrastiRepository.GetSchoolNotifications()) MadrastiRepository.DeleteSchoolNotification(item.ID);
            foreach (var item in MadrastiRepository.GetClassRooms()) MadrastiRepository.DeleteClassRoom(item.ID);
            foreach (var item in MadrastiRepository.GetHomeworks()) MadrastiRepository.DeleteHomework(item.ID);
            foreach (var item in MadrastiRepository.GetSchedules()) MadrastiRepository.DeleteSchedule(item.ID);
        }
    }
}
