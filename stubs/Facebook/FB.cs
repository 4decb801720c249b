// Stand-in for the Facebook Unity SDK (Facebook.Unity, Facebook.MiniJSON): signs in the local user named by the setting UNITY_FB_USER ("id:name[:pictureUrl]") and answers the Graph calls from that user.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST }

    public interface IResult
    {
        string Error { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult { }
    public interface IGraphResult : IResult { }
    public interface IAppRequestResult : IResult { }

    class Result : ILoginResult, IGraphResult, IAppRequestResult
    {
        public string Error { get; set; }
        public string RawResult { get; set; }
    }

    public static class FB
    {
        static string userId, userName, pictureUrl;
        static List<string> permissions = new List<string>();

        /// <summary>
        /// Fixed at "local" here; the real SDK gives the app ID from its Facebook settings.
        /// </summary>
        public static string AppId { get { return "local"; } }
        public static bool IsLoggedIn { get { return userId != null; } }

        public static void Init(InitDelegate onInitComplete)
        {
            Engine.Post(() => { if (onInitComplete != null) onInitComplete(); });
        }

        /// <summary>
        /// No login dialog is shown and every requested permission is granted, where the real SDK
        /// lets the player decline permissions or cancel.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> perms, FacebookDelegate<ILoginResult> callback)
        {
            string[] user = (Environment.GetEnvironmentVariable("UNITY_FB_USER") ?? "").Split(new[] { ':' }, 3);
            var result = new Result();
            if (user.Length < 2 || user[0] == "")
            {
                result.Error = "Facebook sign-in failed: no local user (UNITY_FB_USER is unset)";
            }
            else
            {
                userId = user[0];
                userName = user[1];
                pictureUrl = user.Length > 2 ? user[2] : "https://graph.facebook.com/" + userId + "/picture";
                permissions = perms.ToList();
                result.RawResult = global::MiniJSON.Json.Serialize(new Dictionary<string, object> { { "user_id", userId }, { "access_token", "local-" + userId }, { "granted_permissions", permissions } });
            }
            Engine.Post(() => callback(result));
        }

        public static void LogOut()
        {
            userId = null;
        }

        /// <summary>
        /// Nothing goes to Facebook: the reply is built by Graph below, and a POST only reports
        /// success.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            var result = new Result();
            if (!IsLoggedIn)
            {
                result.Error = "Graph call without a signed-in user";
            }
            else
            {
                result.RawResult = global::MiniJSON.Json.Serialize(Graph(query, method));
            }
            if (callback != null)
            {
                Engine.Post(() => callback(result));
            }
        }

        public static void AppRequest(string message, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            Debug.Log("FB.AppRequest: " + message);
            // No request dialog opens and nothing is sent; the reply always says cancelled, as
            // when the player closes the real dialog.
            var result = new Result { Error = IsLoggedIn ? null : "App request without a signed-in user", RawResult = "{\"cancelled\":true}" };
            if (callback != null)
            {
                Engine.Post(() => callback(result));
            }
        }

        // "me?fields=a,b.c(x,y)" gives the named fields of the local user; edges to others (friends, likes) are empty: nobody else is known here.
        static object Graph(string query, HttpMethod method)
        {
            string path = query.TrimStart('/').Split('?')[0];
            if (method == HttpMethod.POST)
            {
                return new Dictionary<string, object> { { "success", true } };
            }
            if (path == "me/permissions")
            {
                return new Dictionary<string, object> { { "data", permissions.Select(p => new Dictionary<string, object> { { "permission", p }, { "status", "granted" } }).ToList() } };
            }
            if (path != "me")
            {
                return new Dictionary<string, object> { { "data", new List<object>() } };
            }
            var me = new Dictionary<string, object>();
            int q = query.IndexOf("fields=");
            foreach (string field in q < 0 ? new[] { "id", "name" } : TopLevel(query.Substring(q + 7)))
            {
                int dot = field.IndexOfAny(new[] { '.', '(' });
                string name = dot < 0 ? field : field.Substring(0, dot);
                int space = userName.LastIndexOf(' ');
                // Field names this switch does not know are left out of the reply, where the real
                // Graph API answers them or returns an error.
                switch (name)
                {
                    case "id": me[name] = userId; break;
                    case "name": me[name] = userName; break;
                    case "first_name": me[name] = space < 0 ? userName : userName.Substring(0, space); break;
                    case "last_name": me[name] = space < 0 ? "" : userName.Substring(space + 1); break;
                    case "picture": me[name] = new Dictionary<string, object> { { "data", new Dictionary<string, object> { { "url", pictureUrl } } } }; break;
                    case "friends":
                    case "taggable_friends": me[name] = new Dictionary<string, object> { { "data", new List<object>() } }; break;
                }
            }
            return me;
        }

        static IEnumerable<string> TopLevel(string fields)
        {
            int depth = 0, start = 0;
            for (int i = 0; i <= fields.Length; i++)
            {
                if (i == fields.Length || (fields[i] == ',' && depth == 0))
                {
                    yield return fields.Substring(start, i - start);
                    start = i + 1;
                }
                else if (fields[i] == '(')
                {
                    depth++;
                }
                else if (fields[i] == ')')
                {
                    depth--;
                }
            }
        }
    }
}

namespace Facebook.Unity.Canvas
{
    // Imported by PlayerData only; a type makes the namespace exist for callers of this library.
    internal static class CanvasNamespace { }
}

namespace Facebook.MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json) { return global::MiniJSON.Json.Deserialize(json); }
    }
}
