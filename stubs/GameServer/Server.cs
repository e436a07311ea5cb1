// Stand-in of the mobile game's server: answers the client's calls on 127.0.0.1 from its own small data file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
    /// <summary>
    /// HTTP stand-in of the game's server: POST /&lt;method&gt; with a JSON body of named arguments, JSON reply.
    /// </summary>
    public class Server : IDisposable
    {
        private static readonly HashSet<string> _okMethods = new HashSet<string>
        {
            "playerLogout", "pvpReplay", "taskReward", "heroTeams", "pveBattleStart", "pvpBattleStart", "campBattleStart"
        };

        private readonly HttpListener _listener = new HttpListener();
        private Thread _loop;

        public Server(int port)
        {
            Port = port;
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public int Port { get; }

        /// <summary>The "&lt;method&gt; &lt;body&gt;" lines received; lock it to read, or use Requests().</summary>
        public List<string> Log { get; } = new List<string>();

        public void Start()
        {
            _listener.Start();
            _loop = new Thread(Serve) { IsBackground = true, Name = "GameServer" };
            _loop.Start();
        }

        public string[] Requests()
        {
            lock (Log)
            {
                return Log.ToArray();
            }
        }

        public void Stop()
        {
            if (_listener.IsListening)
            {
                _listener.Stop();
            }
            _listener.Close();
        }

        public void Dispose()
        {
            Stop();
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Handle(context);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("GameServer: " + e.Message);
                    context.Response.Abort();
                }
            }
        }

        private void Handle(HttpListenerContext context)
        {
            string method = context.Request.Url.AbsolutePath.Trim('/');
            string body;
            using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
            string line = method + " " + body;
            lock (Log)
            {
                Log.Add(line);
            }
            Console.Out.WriteLine(line);
            Console.Out.Flush();

            JsonObject args = ParseArgs(body);
            int status = 200;
            JsonObject reply;
            if (method == "loginDjoy" || method == "loginUc")
            {
                string uid = Text(args["uid"]);
                reply = new JsonObject { ["uid"] = string.IsNullOrEmpty(uid) ? "-1" : uid };
            }
            else if (method == "playerAuth")
            {
                string account = Text(args["account"]) ?? "";
                long uid = UidOf(account);
                reply = new JsonObject { ["uid"] = uid, ["name"] = "Player" + uid, ["attachName"] = account };
            }
            else if (method == "pvpGetTops")
            {
                string file = Path.Combine(AppContext.BaseDirectory, "ArenaTops.json");
                reply = new JsonObject { ["tops"] = JsonNode.Parse(File.ReadAllText(file)) };
            }
            else if (_okMethods.Contains(method))
            {
                reply = new JsonObject { ["ok"] = true };
            }
            else
            {
                status = 404;
                reply = new JsonObject { ["error"] = "unknown method" };
            }

            byte[] bytes = Encoding.UTF8.GetBytes(reply.ToJsonString());
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private static JsonObject ParseArgs(string body)
        {
            try
            {
                return JsonNode.Parse(body) as JsonObject ?? new JsonObject();
            }
            catch (JsonException)
            {
                return new JsonObject();
            }
        }

        private static string Text(JsonNode node)
        {
            if (node == null)
            {
                return null;
            }
            return node.GetValueKind() == JsonValueKind.String ? node.GetValue<string>() : node.ToJsonString();
        }

        private static long UidOf(string account)
        {
            if (long.TryParse(account, out long number))
            {
                return number;
            }
            ulong hash = 14695981039346656037UL;
            foreach (char c in account)
            {
                hash = (hash ^ c) * 1099511628211UL;
            }
            long uid = (long)(hash & 0x7FFFFFFFFFFFFFFFUL);
            return uid == 0 ? 1 : uid;
        }
    }
}
