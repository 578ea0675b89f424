/*
 * NotificationFeed holds one school notification as Json.NET reads it from the feed.
 * SchoolNotificationService requests the notifications feed for Constants.SchoolId and returns the
 * parsed list, also kept in Items; non-success status codes and exceptions both leave an empty
 * list.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace MelvoRo.SAL
{
    public class NotificationFeed
    {
        public int note_id { get; set; }
        public string title { get; set; }
        public string details { get; set; }
        public bool is_deleted { get; set; }
        public DateTime created_at { get; set; }
    }

    public class SchoolNotificationService
    {
        /// <summary>
        /// Static, so every new SchoolNotificationService replaces the one client shared by all
        /// instances; the 256000-byte buffer cap makes larger responses throw, which the catch
        /// turns into an empty result.
        /// </summary>
        static HttpClient Client;

        public List<NotificationFeed> Items { get; private set; }

        public SchoolNotificationService()
        {
            Client = new HttpClient();
            Client.MaxResponseContentBufferSize = 256000;
        }

        public async Task<List<NotificationFeed>> RefreshDataAsync()
        {

            Items = new List<NotificationFeed>();

            var uri = new Uri(string.Format("{0}school_notifications_feed.json?school_id={1}", Constants.ServerLink, Constants.SchoolId));

            try
            {
                var response = await Client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    Items = JsonConvert.DeserializeObject<List<NotificationFeed>>(content);
                }
            }
            catch (Exception)
            {
            }

            return Items;
        }
    }
}
