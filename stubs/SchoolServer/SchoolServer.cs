// Stand-in of the school's web server (there is none here): answers the JSON feeds that src/SAL
// asks for from the record files in a data folder, read again at every request, and serves any
// other path as a file from that folder (the pictures).
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace MelvoRo.Stubs
{
    /// <summary>
    /// Serves HTTP on 127.0.0.1. Start arms one accept callback, and each OnRequest arms the next
    /// one before it answers, until Stop closes the listener. A path ending in _feed.json returns a
    /// JSON array of the records whose school_id and class_id equal the query's values, and a query
    /// key that is absent matches every record.
    /// </summary>
    public class SchoolServer
    {
        readonly HttpListener listener = new HttpListener();
        readonly string dataDir;

        public SchoolServer(string dataDir, int port)
        {
            this.dataDir = dataDir;
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public void Start()
        {
            listener.Start();
            listener.BeginGetContext(OnRequest, null);
        }

        public void Stop() => listener.Close();

        void OnRequest(IAsyncResult result)
        {
            HttpListenerContext context;
            try { context = listener.EndGetContext(result); } catch (Exception) { return; }
            listener.BeginGetContext(OnRequest, null);
            var response = context.Response;
            try
            {
                var request = context.Request;
                var path = request.Url.AbsolutePath.TrimStart('/');
                var file = Path.Combine(dataDir, path);
                byte[] body;
                if (path.EndsWith("_feed.json") && File.Exists(file))
                {
                    // A feed: the records of the school asked for, and of the class where one is asked for.
                    var records = JsonNode.Parse(File.ReadAllText(file), null, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip }).AsArray();
                    var filtered = new JsonArray(records.Where(r => Matches(r, request, "school_id") && Matches(r, request, "class_id")).Select(r => r.DeepClone()).ToArray());
                    body = Encoding.UTF8.GetBytes(filtered.ToJsonString());
                    response.ContentType = "application/json";
                }
                else if (File.Exists(file))
                    body = File.ReadAllBytes(file);
                else
                {
                    response.StatusCode = 404;
                    body = Encoding.UTF8.GetBytes("not found");
                }
                Console.WriteLine("{0} {1} {2}", request.HttpMethod, request.Url.PathAndQuery, response.StatusCode);
                response.OutputStream.Write(body, 0, body.Length);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                response.StatusCode = 500;
            }
            response.Close();
        }

        static bool Matches(JsonNode record, HttpListenerRequest request, string key)
        {
            var wanted = request.QueryString[key];
            return wanted == null || record[key]?.ToString() == wanted;
        }

        public static void Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("usage: SchoolServer PORT DATA_FOLDER");
                return;
            }
            new SchoolServer(Path.GetFullPath(args[1]), int.Parse(args[0])).Start();
            Console.WriteLine("school server on http://127.0.0.1:{0}/ serving {1}", args[0], args[1]);
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }
    }
}
