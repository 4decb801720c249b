// Stand-in for the game's REST backend (…/bomberman/user/get_powerup_packs, get_details, update_details) on 127.0.0.1.
// Users' JSONData is kept by FacebookID in dataFolder/rest-users.json; the power-up packs come from PowerUpPacks.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RestBackend
{
    public class Server
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string usersFile;
        private readonly object fileLock = new object();

        private Server(int port, string dataFolder)
        {
            Directory.CreateDirectory(dataFolder);
            usersFile = Path.Combine(dataFolder, "rest-users.json");
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public static Server Start(int port, string dataFolder)
        {
            var server = new Server(port, dataFolder);
            server.listener.Start();
            Task.Run(server.Serve);
            return server;
        }

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    return;
                }
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                byte[] reply = Encoding.UTF8.GetBytes(Answer(context.Request.Url.AbsolutePath, System.Web.HttpUtility.ParseQueryString(body)).ToString(Formatting.None));
                context.Response.ContentType = "application/json";
                context.Response.ContentLength64 = reply.Length;
                context.Response.OutputStream.Write(reply, 0, reply.Length);
                context.Response.Close();
            }
        }

        private JObject Answer(string path, System.Collections.Specialized.NameValueCollection form)
        {
            string id = form["FacebookID"];
            lock (fileLock)
            {
                if (path.EndsWith("/bomberman/user/get_powerup_packs"))
                {
                    return Reply("success", JArray.Parse(UnityEngine.Engine.Embedded("PowerUpPacks.json")));
                }
                if (!path.EndsWith("/bomberman/user/get_details") && !path.EndsWith("/bomberman/user/update_details"))
                {
                    return Reply("error", "Unknown request");
                }
                if (string.IsNullOrEmpty(id))
                {
                    return Reply("error", "FacebookID is required");
                }
                var users = File.Exists(usersFile) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(usersFile)) : new Dictionary<string, string>();
                if (path.EndsWith("/get_details"))
                {
                    return Reply("success", users.ContainsKey(id) ? new JObject { ["FacebookID"] = id, ["JSONData"] = users[id] } : null);
                }
                if (form["JSONData"] == null)
                {
                    return Reply("error", "JSONData is required");
                }
                users[id] = form["JSONData"];
                File.WriteAllText(usersFile, JsonConvert.SerializeObject(users));
                return Reply("success", null);
            }
        }

        private static JObject Reply(string status, JToken data)
        {
            return new JObject { ["status"] = status, ["data"] = data };
        }
    }
}
