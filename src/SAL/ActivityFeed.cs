/*
 * ActivityFeed is the record shape for one entry of the school activity feed, with property names
 * matching the JSON keys Json.NET fills. SchoolActivityService fetches that feed for
 * Constants.SchoolId and keeps the last result in Items; any failure yields an empty list instead
 * of an exception.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace MelvoRo.SAL
{
    public class ActivityFeed
    {
        public int activity_id { get; set; }
        public int class_id { get; set; }
        public string pic_url { get; set; }

        public string comment { get; set; }

        public bool is_deleted { get; set; }
        public DateTime created_at { get; set; }
    }

    public class SchoolActivityService
    {
        static HttpClient Client;

        public List<ActivityFeed> Items { get; private set; }

        public SchoolActivityService()
        {
            Client = new HttpClient();
            Client.MaxResponseContentBufferSize = 256000;
        }

        public async Task<List<ActivityFeed>> RefreshDataAsync()
        {

            Items = new List<ActivityFeed>();

            // ServerLink is joined to the path with nothing in between, so it must already end
            // with the path separator.
            var uri = new Uri(string.Format("{0}school_feed.json?school_id={1}", Constants.ServerLink, Constants.SchoolId));

            try
            {
                var response = await Client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    Items = JsonConvert.DeserializeObject<List<ActivityFeed>>(content);
                }
            }
            catch (Exception)
            {
            }

            return Items;
        }
    }
}
