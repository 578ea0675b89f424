/*
 * Record shape for one entry of the class-rooms JSON feed, filled by Json.NET through matching
 * property names.
 */
using Newtonsoft.Json;
using System.Net.Http;

namespace MelvoRo.SAL
{
    public class ClassRoomsFeed
    {
        public int id { get; set; }
        public int school_id { get; set; }
        public int grade { get; set; }
        public string grade_name { get; set; }
        public string section { get; set; }
    }
}
