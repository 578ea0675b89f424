/*
 * Tests that FeedsManager pulls each feed from the stub school server into the local database and
 * that the managers read it back as the screens would. Each test writes the feed files through
 * TestServer and then calls an Update method twice: the first call returns true because it stored
 * something, and the second returns false because nothing changed. The stored rows come back
 * newest first, and the first row of each day carries that day's label. Every test starts from
 * empty feeds and an empty database.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MelvoRo.BL.Managers;
using Xunit;
using static MelvoRo.Tests.TestServer;

namespace MelvoRo.Tests
{
    /// <summary>The feeds sync into the local database through FeedsManager, as the screens call it.</summary>
    public class FeedsTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so Reset runs before each one and no rows or
        /// feed records carry over between tests.
        /// </summary>
        public FeedsTests() => Reset();

        [Fact]
        public async Task ActivitiesSyncOnce()
        {
            // Activity 3 belongs to school 6, and the check below shows that only the school 5
            // items 2 and 1 come back.
            Write("school", Activity(1, Day(2)), Activity(2, Day(1)), Activity(3, Day(1), school: 6));
            Assert.True(await FeedsManager.UpdateActivitiesFromService());
            Assert.False(await FeedsManager.UpdateActivitiesFromService());
            var stored = SchoolActivityManager.GetSchoolActivities();
            // Item 2 is from yesterday and item 1 from two days ago, so newest first gives 2 then
            // 1.
            Assert.Equal(new[] { 2, 1 }, stored.Select(a => a.ServerId));
            // The picture address is stored exactly as the server sent it, built from the test
            // server's Url.
            Assert.Equal(new[] { "activity 2", Url + "medium/p2.png", "5" }, new[] { stored[0].Comment, stored[0].PicUrl, stored[0].SchoolId.ToString() });
        }

        [Fact]
        public async Task NotificationsSyncOnce()
        {
            Write("school_notifications", Notice(1, Day(2)), Notice(2, Day(1)));
            Assert.True(await FeedsManager.UpdateNotificationsFromService());
            Assert.False(await FeedsManager.UpdateNotificationsFromService());
            var stored = SchoolNotificationManager.GetSchoolNotifications();
            Assert.Equal(new[] { 2, 1 }, stored.Select(n => n.ServerId));
            Assert.Equal(("notice 2", "details 2"), (stored[0].Title, stored[0].Content));
        }

        [Fact]
        public async Task ClassRoomsSyncOnce()
        {
            Write("class_rooms", ClassRoom(10, 1, "A", "first"));
            Assert.True(await FeedsManager.UpdateClassRoomsFromService());
            Assert.False(await FeedsManager.UpdateClassRoomsFromService());
            var room = Assert.Single(ClassRoomManager.GetClassRooms());
            // A room that has just been synced is not chosen.
            Assert.Equal((10, 1, "first", "A", false), (room.ServerId, room.Grade, room.GradeName, room.Section, room.Chosen));
        }

        [Fact]
        public async Task HomeworkSyncsOncePerClass()
        {
            // Homework 2 belongs to class 12, so syncing class 11 stores only homework 1, and
            // class 12 stays empty.
            Write("home_work", Homework(1, 11, Day(1), "2026-12-20"), Homework(2, 12, Day(1)));
            Assert.True(await FeedsManager.UpdateHomeworkFromService(11));
            Assert.False(await FeedsManager.UpdateHomeworkFromService(11));
            var homework = Assert.Single(HomeWorkManager.GetHomeworks(11));
            Assert.Equal((1, "program 1", new DateTime(2026, 12, 20)), (homework.ServerId, homework.Program, homework.RequiredAt));
            Assert.Empty(HomeWorkManager.GetHomeworks(12));
        }

        [Fact]
        public async Task SchedulesSyncOnce()
        {
            Write("schedule", Schedule(1, Day(2)), Schedule(2, Day(1)));
            Assert.True(await FeedsManager.UpdateScheduleFromService());
            Assert.False(await FeedsManager.UpdateScheduleFromService());
            var stored = ScheduleManager.GetSchedules();
            Assert.Equal(new[] { 2, 1 }, stored.Select(s => s.ServerId));
            Assert.Equal(Url + "medium/s2.png", stored[0].AvatorUrl);
        }

        [Fact]
        public async Task ServerDeletionFlagsTheRowAndHidesIt_AndADeletedNewItemIsNotStored()
        {
            Write("school", Activity(1, Day(1)), Activity(2, Day(1)));
            Write("school_notifications", Notice(1, Day(1)));
            await FeedsManager.UpdateActivitiesFromService();
            await FeedsManager.UpdateNotificationsFromService();
            // On the second pull, activity 1 is flagged deleted, activity 2 is unchanged and
            // activity 3 is new but already deleted; notice 2 is also new and deleted.
            Write("school", Activity(1, Day(1), deleted: true), Activity(2, Day(1)), Activity(3, Day(1), deleted: true));
            Write("school_notifications", Notice(1, Day(1), deleted: true), Notice(2, Day(1), deleted: true));

            Assert.True(await FeedsManager.UpdateActivitiesFromService());
            Assert.True(await FeedsManager.UpdateNotificationsFromService());

            // Activity 1 stays in the database with IsDeleted set but is hidden from the list,
            // while activity 3 was never stored.
            Assert.Equal(new[] { 2 }, SchoolActivityManager.GetSchoolActivities().Select(a => a.ServerId));
            Assert.Empty(SchoolNotificationManager.GetSchoolNotifications());
            Assert.True(SchoolActivityManager.GetSchoolActivityByServerId(1).Single().IsDeleted);
            Assert.Empty(SchoolActivityManager.GetSchoolActivityByServerId(3));
            // The repository returns flagged rows as well, so it holds exactly one notice, notice
            // 1, and that notice is flagged.
            Assert.Equal(1, DAL.MadrastiRepository.GetSchoolNotifications().Count(n => n.IsDeleted));
            Assert.Single(DAL.MadrastiRepository.GetSchoolNotifications());
        }

        [Fact]
        public async Task ClassRoomsAreOnlyAdded_AndComeOrderedByGradeThenSection()
        {
            Write("class_rooms", ClassRoom(12, 2, "A"), ClassRoom(11, 1, "B"));
            await FeedsManager.UpdateClassRoomsFromService();
            // Room 11 comes back with a new section and name, and room 10 is new; only room 10 is
            // added, and room 11 keeps section B and the name "grade".
            Write("class_rooms", ClassRoom(11, 1, "C", "renamed"), ClassRoom(10, 1, "A"));

            Assert.True(await FeedsManager.UpdateClassRoomsFromService());

            var rooms = ClassRoomManager.GetClassRooms();
            // The rooms are ordered by grade and then by section: 1A is room 10, 1B is room 11 and
            // 2A is room 12.
            Assert.Equal(new[] { "1A", "1B", "2A" }, rooms.Select(r => r.Grade + r.Section));
            Assert.Equal("grade", rooms[1].GradeName);
            Assert.Equal(11, ClassRoomManager.GetClassRoomByServerId(11).ServerId);
            // An unknown server id throws instead of returning null.
            Assert.Throws<InvalidOperationException>(() => ClassRoomManager.GetClassRoomByServerId(99));
        }

        [Fact]
        public async Task HomeworkWithAnEmptyRequiredAtGets2000_AndItsDutyUnescaped()
        {
            // The duty arrives percent-escaped and is stored unescaped, as the check below shows.
            Write("home_work", Homework(1, 11, Day(1), "", "Page%2012%2C%20ex.%201"));
            await FeedsManager.UpdateHomeworkFromService(11);
            var homework = HomeWorkManager.GetHomeworks(11).Single();
            Assert.Equal((new DateTime(2000, 1, 1), "Page 12, ex. 1"), (homework.RequiredAt, homework.Duty));
        }

        [Fact]
        public async Task TheFirstItemOfEachDayCarriesItsLabel()
        {
            // Items 1 to 4 fall three days ago, yesterday, today and today, so newest first they
            // are stored as 3, 4, 2, 1.
            var days = new[] { Day(3), Day(1), Day(0), Day(0) };
            Write("school", days.Select((d, i) => Activity(i + 1, d)).ToArray());
            Write("school_notifications", days.Select((d, i) => Notice(i + 1, d)).ToArray());
            Write("schedule", days.Select((d, i) => Schedule(i + 1, d)).ToArray());
            Write("home_work", days.Select((d, i) => Homework(i + 1, 11, d)).ToArray());
            await FeedsManager.UpdateActivitiesFromService();
            await FeedsManager.UpdateNotificationsFromService();
            await FeedsManager.UpdateScheduleFromService();
            await FeedsManager.UpdateHomeworkFromService(11);

            // Item 3 is labelled "Today", item 4 has no label because it shares the day, item 2 is
            // labelled "Yesterday" and item 1 carries its long date.
            var expected = new[] { "Today", null, "Yesterday", DateTime.Today.AddDays(-3).ToLongDateString() };
            Assert.Equal(expected, SchoolActivityManager.GetSchoolActivities().Select(a => a.Tag));
            Assert.Equal(expected, SchoolNotificationManager.GetSchoolNotifications().Select(n => n.Tag));
            Assert.Equal(expected, ScheduleManager.GetSchedules().Select(s => s.Tag));
            Assert.Equal(expected, HomeWorkManager.GetHomeworks(11).Select(h => h.Tag));
        }

        [Fact]
        public async Task AServerThatDoesNotAnswerGivesAnEmptyListAndNoChange()
        {
            Write("school", Activity(1, Day(1)));
            await FeedsManager.UpdateActivitiesFromService();
            Stop();
            try
            {
                // When the server does not answer, the service returns an empty list rather than
                // throwing, and each Update returns false.
                Assert.Empty(await new SAL.SchoolService().RefreshActivitiesAsync());
                Assert.False(await FeedsManager.UpdateActivitiesFromService());
                Assert.False(await FeedsManager.UpdateClassRoomsFromService());
            }
            finally
            {
                // The server is restarted in finally, so later tests still have a server even if
                // an assertion here fails.
                Start();
            }
            // The activity stored before the outage is still there after the failed pulls.
            Assert.Single(SchoolActivityManager.GetSchoolActivities());
        }
    }
}
