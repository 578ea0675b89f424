/*
 * Record shape for one homework entry from the JSON feed; required_at stays raw text while
 * created_at is parsed into a DateTime.
 */
using Newtonsoft.Json;
using System;
using System.Net.Http;

namespace MelvoRo.SAL
{
    public class HomeworkFeed
    {
        public int id { get; set; }
        public int class_id { get; set; }
        public string program { get; set; }
        public string duty { get; set; }
        public string required_at { get; set; }
        public DateTime created_at { get; set; }
    }
}
