/*
 * Fetches five JSON feeds for Constants.SchoolId from Constants.ServerLink: activities,
 * notifications, class rooms, schedules, and homework for one class. Each Refresh method follows
 * the same steps: reset its property to an empty list, send a GET, deserialize the body only on a
 * success status, and return the property. A failed or non-success request therefore yields an
 * empty list and never an exception. The properties hold each feed's latest result, and all
 * methods share one static HttpClient.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace MelvoRo.SAL
{
    /// <summary>
    /// Declared without an access modifier, so only code in the same assembly can use it.
    /// </summary>
    class SchoolService
    {
        /// <summary>
        /// Static field, so each constructor call replaces the client every instance uses; the
        /// 256000-byte buffer limit makes larger responses throw inside the Refresh methods, which
        /// then return an empty list.
        /// </summary>
        static HttpClient Client;

        public List<ActivityFeed> Activities { get; private set; }
        public List<NotificationFeed> Notifications { get; private set; }
        public List<ClassRoomsFeed> _ClassRooms { get; private set; }
        public List<HomeworkFeed> _Homeworks { get; private set; }
        public List<ScheduleFeed> Schedules { get; private set; }

        public SchoolService()
        {
            Client = new HttpClient();
            Client.MaxResponseContentBufferSize = 256000;
        }

        public async Task<List<ActivityFeed>> RefreshActivitiesAsync()
        {

            // Resetting first means a failed request returns an empty list instead of the previous
            // result.
            Activities = new List<ActivityFeed>();

            var uri = new Uri(string.Format("{0}school_feed.json?school_id={1}", Constants.ServerLink, Constants.SchoolId));

            try
            {
                var response = await Client.GetAsync(uri);
                // A non-success status skips parsing and leaves the empty list; exceptions from
                // the request, reading or JSON parsing are swallowed by the empty catch with the
                // same outcome.
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    Activities = JsonConvert.DeserializeObject<List<ActivityFeed>>(content);
                }
            }
            catch (Exception)
            {
            }

            return Activities;
        }

        public async Task<List<NotificationFeed>> RefreshNotificationsAsync()
        {

            Notifications = new List<NotificationFeed>();

            var uri = new Uri(string.Format("{0}school_notifications_feed.json?school_id={1}", Constants.ServerLink, Constants.SchoolId));

            try
            {
                var response = await Client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    Notifications = JsonConvert.DeserializeObject<List<NotificationFeed>>(content);
                }
            }
            catch (Exception)
            {
            }

            return Notifications;
        }

        public async Task<List<ClassRoomsFeed>> RefreshClassRoomsAsync()
        {

            _ClassRooms = new List<ClassRoomsFeed>();

            var uri = new Uri(string.Format("{0}class_rooms_feed.json?school_id={1}", Constants.ServerLink, Constants.SchoolId));

            try
            {
                var response = await Client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    _ClassRooms = JsonConvert.DeserializeObject<List<ClassRoomsFeed>>(content);
                }
            }
            catch (Exception)
            {
            }

            return _ClassRooms;
        }

        /// <summary>
        /// classId becomes the class_id query value, so each call fetches one class's homework,
        /// e.g. classId 12 adds class_id=12 after school_id; _Homeworks holds only the last class
        /// requested.
        /// </summary>
        public async Task<List<HomeworkFeed>> RefreshHomeWorkAsync(int classId)
        {

            _Homeworks = new List<HomeworkFeed>();
            var uri = new Uri(string.Format("{0}home_work_feed.json?school_id={1}&class_id={2}", Constants.ServerLink, Constants.SchoolId, classId.ToString()));

            try
            {
                var response = await Client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    _Homeworks = JsonConvert.DeserializeObject<List<HomeworkFeed>>(content);
                }
            }
            catch (Exception)
            {
            }

            return _Homeworks;
        }

        public async Task<List<ScheduleFeed>> RefreshSchedulesAsync()
        {

            Schedules = new List<ScheduleFeed>();

            var uri = new Uri(string.Format("{0}schedule_feed.json?school_id={1}", Constants.ServerLink, Constants.SchoolId));

            try
            {
                var response = await Client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    Schedules = JsonConvert.DeserializeObject<List<ScheduleFeed>>(content);
                }
            }
            catch (Exception)
            {
            }

            return Schedules;
        }
    }
}
