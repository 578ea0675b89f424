/*
 * Record shape for one schedule entry in the JSON feed, read by Json.NET through property names
 * matching its keys.
 */
using Newtonsoft.Json;
using System;
using System.Net.Http;

namespace MelvoRo.SAL
{
    public class ScheduleFeed
    {
        public int schedule_id { get; set; }
        public int class_id { get; set; }
        public string avator_url { get; set; }
        public bool is_deleted { get; set; }
        public DateTime created_at { get; set; }
    }
}
