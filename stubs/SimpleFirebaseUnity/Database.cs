// Stand-in for the Firebase Realtime Database server: one JSON tree in UNITY_DATA/firebase.json, first filled from Seed.json.
// The setting UNITY_FIREBASE_OFFLINE=1, or a file UNITY_DATA/firebase-offline, makes every request fail as a network that is down.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace SimpleFirebaseUnity
{
    internal static class Database
    {
        internal enum Op { Get, Set, Update, Push, Delete, Rules }

        private const string PushChars = "-0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ_abcdefghijklmnopqrstuvwxyz";
        private static long lastPushTime;
        private static readonly int[] lastPushRandom = new int[12];
        private static readonly System.Random random = new System.Random();

        private static string FilePath { get { return Path.Combine(Engine.DataPath, "firebase.json"); } }

        public static bool IsOffline
        {
            get { return Environment.GetEnvironmentVariable("UNITY_FIREBASE_OFFLINE") == "1" || File.Exists(Path.Combine(Engine.DataPath, "firebase-offline")); }
        }

        public static long Now
        {
            get { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); }
        }

        public static string Join(string path, string child)
        {
            return string.Join("/", (path + "/" + child).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries));
        }

        public static JToken ToToken(object value)
        {
            return value == null ? JValue.CreateNull() : JToken.FromObject(value);
        }

        public static JToken ToToken(string json, bool isJson)
        {
            return isJson ? global::MiniJSON.Json.Parse(json) : new JValue(json);
        }

        public static JToken Apply(Op op, string path, JToken data, string param, out FirebaseError error)
        {
            error = null;
            if (IsOffline)
            {
                error = new FirebaseError(0, "Cannot connect to destination host");
                return null;
            }
            string[] keys = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            JObject root = Load();
            data = data == null ? null : Resolve(data.DeepClone());
            switch (op)
            {
                case Op.Get:
                    // Only orderBy, equalTo, limitToFirst and limitToLast are read from the query
                    // here. Other options, such as startAt, endAt, shallow or print, are ignored,
                    // whereas the Firebase REST API applies them.
                    return Query(Find(root, keys), System.Web.HttpUtility.ParseQueryString(param ?? string.Empty), out error);
                case Op.Set:
                    Put(root, keys, data);
                    break;
                case Op.Update:
                    if (!(data is JObject))
                    {
                        error = new FirebaseError(HttpStatusCode.BadRequest, "Invalid data; couldn't parse JSON object.");
                        return null;
                    }
                    foreach (var pair in (JObject)data)
                    {
                        Put(root, keys.Concat(pair.Key.Split('/')).ToArray(), pair.Value);
                    }
                    break;
                case Op.Push:
                    string name = NewPushKey();
                    Put(root, keys.Concat(new[] { name }).ToArray(), data);
                    data = new JObject { ["name"] = name };
                    break;
                case Op.Delete:
                    Put(root, keys, null);
                    break;
                case Op.Rules:
                    // This always answers fully open read and write rules, whatever has been
                    // stored. Firebase returns the rules actually configured for the database.
                    return JObject.Parse("{\"rules\":{\".read\":true,\".write\":true}}");
            }
            File.WriteAllText(FilePath, root.ToString(Formatting.None));
            return data;
        }

        private static JObject Load()
        {
            if (File.Exists(FilePath))
            {
                return (JObject)global::MiniJSON.Json.Parse(File.ReadAllText(FilePath));
            }
            return (JObject)global::MiniJSON.Json.Parse(Engine.Embedded("Seed.json"));
        }

        // The server value {".sv": "timestamp"} becomes the server's time in milliseconds.
        private static JToken Resolve(JToken token)
        {
            if (token is JObject obj && obj.Count == 1 && (string)obj[".sv"] == "timestamp")
            {
                return new JValue(Now);
            }
            foreach (JToken child in token.Children().ToList())
            {
                JToken value = child is JProperty property ? property.Value : child;
                JToken resolved = Resolve(value);
                if (resolved != value)
                {
                    value.Replace(resolved);
                }
            }
            return token;
        }

        private static JToken Find(JToken node, IEnumerable<string> keys)
        {
            foreach (string key in keys)
            {
                int index;
                if (node is JObject obj)
                {
                    node = obj[key];
                }
                else if (node is JArray array && int.TryParse(key, out index) && index >= 0 && index < array.Count)
                {
                    node = array[index];
                }
                else
                {
                    return null;
                }
            }
            return node;
        }

        // Writes value at keys (null or empty removes the node), creating objects on the way and pruning emptied parents.
        private static void Put(JObject root, string[] keys, JToken value)
        {
            bool remove = value == null || value.Type == JTokenType.Null || (value.HasValues == false && (value is JObject || value is JArray));
            if (keys.Length == 0)
            {
                root.RemoveAll();
                if (!remove)
                {
                    foreach (var pair in (JObject)value)
                    {
                        root[pair.Key] = pair.Value;
                    }
                }
                return;
            }
            var path = new List<JObject> { root };
            for (int i = 0; i < keys.Length - 1; i++)
            {
                if (!(path[i][keys[i]] is JObject next))
                {
                    if (remove)
                    {
                        return;
                    }
                    next = new JObject();
                    path[i][keys[i]] = next;
                }
                path.Add(next);
            }
            JObject parent = path[keys.Length - 1];
            if (!remove)
            {
                parent[keys[keys.Length - 1]] = value;
                return;
            }
            parent.Remove(keys[keys.Length - 1]);
            for (int i = keys.Length - 1; i > 0 && path[i].Count == 0; i--)
            {
                path[i - 1].Remove(keys[i - 1]);
            }
        }

        private static JToken Query(JToken node, System.Collections.Specialized.NameValueCollection query, out FirebaseError error)
        {
            error = null;
            string orderBy = query["orderBy"];
            if (orderBy == null)
            {
                if (query["equalTo"] != null || query["limitToFirst"] != null || query["limitToLast"] != null)
                {
                    error = new FirebaseError(HttpStatusCode.BadRequest, "orderBy must be defined when other query parameters are defined");
                }
                return error != null ? null : node == null ? JValue.CreateNull() : node.DeepClone();
            }
            int first = query["limitToFirst"] == null ? int.MaxValue : int.Parse(query["limitToFirst"]);
            int last = query["limitToLast"] == null ? int.MaxValue : int.Parse(query["limitToLast"]);
            if (first < 1 || last < 1)
            {
                error = new FirebaseError(HttpStatusCode.BadRequest, (first < 1 ? "limitToFirst" : "limitToLast") + " must be positive");
                return null;
            }
            string by = (string)global::MiniJSON.Json.Parse(orderBy);
            var children = new List<KeyValuePair<string, JToken>>();
            if (node is JObject obj)
            {
                children.AddRange(obj.Properties().Select(p => new KeyValuePair<string, JToken>(p.Name, p.Value)));
            }
            else if (node is JArray array)
            {
                children.AddRange(array.Select((v, i) => new KeyValuePair<string, JToken>(i.ToString(), v)));
            }
            // Any child path can be used for ordering here. The Firebase REST API refuses orderBy
            // on a child that has no .indexOn rule.
            Func<KeyValuePair<string, JToken>, JToken> sortValue = c => by == "$key" ? new JValue(c.Key) : by == "$value" ? c.Value : Find(c.Value, by.Split('/'));
            if (query["equalTo"] != null)
            {
                JToken equalTo = global::MiniJSON.Json.Parse(query["equalTo"]);
                children = children.Where(c => Compare(sortValue(c), equalTo) == 0).ToList();
            }
            children.Sort((a, b) =>
            {
                int order = Compare(sortValue(a), sortValue(b));
                // Ties, and ordering by $key, compare keys as ordinal strings, so "10" sorts
                // before "9". Firebase puts keys that parse as 32-bit integers first, in numeric
                // order, and then the other keys as strings.
                return order != 0 ? order : string.CompareOrdinal(a.Key, b.Key);
            });
            if (first < children.Count)
            {
                children = children.Take(first).ToList();
            }
            if (last < children.Count)
            {
                children = children.Skip(children.Count - last).ToList();
            }
            var result = new JObject();
            foreach (var child in children)
            {
                result[child.Key] = child.Value.DeepClone();
            }
            return result;
        }

        // Firebase's ordering: missing, false, true, numbers, strings, objects.
        private static int Compare(JToken a, JToken b)
        {
            int rankA = Rank(a), rankB = Rank(b);
            if (rankA != rankB)
            {
                return rankA.CompareTo(rankB);
            }
            if (rankA == 3)
            {
                return a.Value<double>().CompareTo(b.Value<double>());
            }
            return rankA == 4 ? string.CompareOrdinal((string)a, (string)b) : 0;
        }

        private static int Rank(JToken token)
        {
            if (token == null || token.Type == JTokenType.Null)
            {
                return 0;
            }
            switch (token.Type)
            {
                case JTokenType.Boolean:
                    return (bool)token ? 2 : 1;
                case JTokenType.Integer:
                case JTokenType.Float:
                    return 3;
                case JTokenType.String:
                    return 4;
                default:
                    return 5;
            }
        }

        // Push keys: 8 characters of time in milliseconds, then 12 random ones (counted up within one millisecond), so they sort by time.
        private static string NewPushKey()
        {
            long now = Now;
            bool sameTime = now == lastPushTime;
            lastPushTime = now;
            char[] id = new char[20];
            for (int i = 7; i >= 0; i--)
            {
                id[i] = PushChars[(int)(now % 64)];
                now /= 64;
            }
            if (!sameTime)
            {
                for (int i = 0; i < 12; i++)
                {
                    lastPushRandom[i] = random.Next(64);
                }
            }
            else
            {
                int i = 11;
                for (; i >= 0 && lastPushRandom[i] == 63; i--)
                {
                    lastPushRandom[i] = 0;
                }
                lastPushRandom[Math.Max(i, 0)]++;
            }
            for (int i = 0; i < 12; i++)
            {
                id[8 + i] = PushChars[lastPushRandom[i]];
            }
            return new string(id);
        }
    }
}
