// Stand-in for the game's API server and asset CDN: answers on http://127.0.0.1:PORT/.
//
// API (paths starting with /api/): the answer of a path is the JSON file data/<path>, with ".json"
// added when the path has no such ending (/api/users/login -> data/api/users/login.json,
// /api/games/masters.json -> data/api/games/masters.json), for GET and POST alike, unless a test
// set its own answer with SetAnswer. Every API answer carries the headers AppLoader reads:
// App-Status (0, or the "_app_status" a data file holds), App-Message (base64 of the file's
// "_app_message", when it holds one), App-Time (the server's current time) and Set-Cookie (the
// session). /api/users/login also fills "uuid" with the uuid the client sent and "faye_url" with
// the Faye URL given to the server, and /api/access_points fills "api_host" and "asset_host" with
// the server's own URL, where the answer leaves them null or out.
// A path with no data file and no answer set gets HTTP 404 with no App-Status, so the client takes
// its error path; the server writes the path to stderr.
//
// CDN (any other path): the part of the path after its first segment naming a folder of
// data/assetbundles/ (the platform folder, e.g. "Android") is served from that folder as it is,
// e.g. /AssetBundles/Android/Android -> data/assetbundles/Android/Android (the manifest).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Encodings.Web;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using System.Web;

namespace GameServer
{
    /// <summary>One request the server received, as the client sent it.</summary>
    public class Request
    {
        public string Method;
        public string Path;
        public NameValueCollection Query;
        /// <summary>Fields of a form body, or the top-level fields of a JSON body (as text).</summary>
        public NameValueCollection Form;
        public string Body;
        public NameValueCollection Headers;
        public Dictionary<string, string> Cookies;
    }

    public class Server : IDisposable
    {
        public static string DefaultDataDir { get { return Path.Combine(AppContext.BaseDirectory, "GameServerData"); } }

        public int Port { get; private set; }
        public string Url { get { return "http://127.0.0.1:" + Port; } }
        public string FayeUrl { get; private set; }
        public string DataDir { get; private set; }

        readonly HttpListener _listener = new HttpListener();
        readonly List<Request> _requests = new List<Request>();
        readonly Dictionary<string, Tuple<string, int, string>> _answers = new Dictionary<string, Tuple<string, int, string>>();
        readonly object _lock = new object();
        static readonly JsonSerializerOptions JsonOut = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        /// <param name="port">0 takes a free port (read it from Port).</param>
        /// <param name="dataDir">null takes DefaultDataDir.</param>
        public Server(int port, string fayeUrl, string dataDir = null)
        {
            if (port == 0) {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Port = port;
            FayeUrl = fayeUrl;
            DataDir = dataDir ?? DefaultDataDir;
            _listener.Prefixes.Add(Url + "/");
        }

        public void Start()
        {
            _listener.Start();
            Task.Run(Loop);
        }

        public void Stop()
        {
            if (_listener.IsListening) _listener.Stop();
        }

        public void Dispose()
        {
            Stop();
            _listener.Close();
        }

        /// <summary>A copy of the requests received so far, oldest first.</summary>
        public List<Request> Requests { get { lock (_lock) return _requests.ToList(); } }

        /// <summary>Answers the path (no query) with this JSON, App-Status and App-Message instead of
        /// its data file; a null json goes back to the data file.</summary>
        public void SetAnswer(string path, string json, int status = 0, string message = null)
        {
            lock (_lock) {
                if (json == null) _answers.Remove(path);
                else _answers[path] = Tuple.Create(json, status, message);
            }
        }

        async Task Loop()
        {
            while (_listener.IsListening) {
                HttpListenerContext context;
                try {
                    context = await _listener.GetContextAsync();
                } catch (Exception) {
                    return;
                }
                try {
                    Handle(context);
                } catch (Exception e) {
                    Console.Error.WriteLine("GameServer: " + context.Request.Url + ": " + e);
                    context.Response.StatusCode = 500;
                }
                context.Response.Close();
            }
        }

        void Handle(HttpListenerContext context)
        {
            var request = Record(context.Request);
            var response = context.Response;
            if (request.Path.StartsWith("/api/")) {
                AnswerApi(request, response);
            } else {
                AnswerAsset(request, response);
            }
        }

        Request Record(HttpListenerRequest http)
        {
            string body;
            using (var reader = new StreamReader(http.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();

            var form = new NameValueCollection();
            if (body.TrimStart().StartsWith("{")) {
                foreach (var field in JsonNode.Parse(body).AsObject()) {
                    form.Add(field.Key, field.Value == null ? null
                        : field.Value.GetValueKind() == JsonValueKind.String ? field.Value.GetValue<string>() : field.Value.ToJsonString(JsonOut));
                }
            } else if (body.Length > 0) {
                form = HttpUtility.ParseQueryString(body);
            }

            var cookies = new Dictionary<string, string>();
            foreach (var part in (http.Headers["Cookie"] ?? "").Split(';')) {
                var pair = part.Trim().Split('=', 2);
                if (pair[0].Length > 0) cookies[pair[0]] = pair.Length > 1 ? pair[1] : "";
            }

            var request = new Request {
                Method = http.HttpMethod,
                Path = http.Url.AbsolutePath,
                Query = HttpUtility.ParseQueryString(http.Url.Query),
                Form = form,
                Body = body,
                Headers = new NameValueCollection(http.Headers),
                Cookies = cookies,
            };
            lock (_lock) _requests.Add(request);
            return request;
        }

        void AnswerApi(Request request, HttpListenerResponse response)
        {
            Tuple<string, int, string> answer;
            lock (_lock) _answers.TryGetValue(request.Path, out answer);
            if (answer == null) {
                var file = Path.Combine(DataDir, request.Path.TrimStart('/') + (request.Path.EndsWith(".json") ? "" : ".json"));
                if (!File.Exists(file)) {
                    NotFound(request, response);
                    return;
                }
                var data = JsonNode.Parse(File.ReadAllText(file));
                var status = 0;
                string message = null;
                if (data is JsonObject obj) {
                    if (obj["_app_status"] != null) status = (int)obj["_app_status"];
                    if (obj["_app_message"] != null) message = (string)obj["_app_message"];
                    obj.Remove("_app_status");
                    obj.Remove("_app_message");
                }
                answer = Tuple.Create(data.ToJsonString(JsonOut), status, message);
            }

            var json = answer.Item1;
            if (request.Path == "/api/users/login") {
                var login = JsonNode.Parse(json).AsObject();
                if (login["uuid"] == null) login["uuid"] = request.Form["uuid"];
                if (login["faye_url"] == null) login["faye_url"] = FayeUrl;
                json = login.ToJsonString(JsonOut);
            } else if (request.Path == "/api/access_points") {
                var access = JsonNode.Parse(json).AsObject();
                if (access["api_host"] == null) access["api_host"] = Url;
                if (access["asset_host"] == null) access["asset_host"] = Url;
                json = access.ToJsonString(JsonOut);
            }

            string session;
            if (!request.Cookies.TryGetValue("_game_session", out session)) session = Guid.NewGuid().ToString("N");
            response.AddHeader("App-Status", answer.Item2.ToString(CultureInfo.InvariantCulture));
            if (answer.Item3 != null) response.AddHeader("App-Message", Convert.ToBase64String(Encoding.UTF8.GetBytes(answer.Item3)));
            response.AddHeader("App-Time", DateTimeOffset.Now.ToString("yyyy-MM-dd'T'HH:mm:sszzz", CultureInfo.InvariantCulture));
            response.AddHeader("Set-Cookie", "_game_session=" + session + "; path=/");
            Write(request, response, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(json));
        }

        void AnswerAsset(Request request, HttpListenerResponse response)
        {
            var root = Path.Combine(DataDir, "assetbundles");
            var segments = request.Path.Split('/', StringSplitOptions.RemoveEmptyEntries);
            for (var i = 0; i < segments.Length - 1; i++) {
                var file = Path.Combine(root, Path.Combine(segments.Skip(i).ToArray()));
                if (Directory.Exists(Path.Combine(root, segments[i])) && File.Exists(file)) {
                    Write(request, response, "application/octet-stream", File.ReadAllBytes(file));
                    return;
                }
            }
            NotFound(request, response);
        }

        void NotFound(Request request, HttpListenerResponse response)
        {
            Console.Error.WriteLine("GameServer: no answer for " + request.Method + " " + request.Path);
            response.StatusCode = 404;
            Write(request, response, "application/json; charset=utf-8", Encoding.UTF8.GetBytes("{\"error\":\"not found\"}"));
        }

        static void Write(Request request, HttpListenerResponse response, string contentType, byte[] body)
        {
            response.ContentType = contentType;
            response.ContentLength64 = body.Length;
            if (request.Method != "HEAD") response.OutputStream.Write(body, 0, body.Length);
        }
    }
}
