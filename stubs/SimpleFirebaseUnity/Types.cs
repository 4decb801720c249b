// Stand-in for SimpleFirebaseUnity's DataSnapshot, FirebaseError, FirebaseParam, FirebaseQueue, FirebaseObserver and its MiniJSON.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace SimpleFirebaseUnity
{
    public class DataSnapshot
    {
        private readonly object value;

        public DataSnapshot(JToken token)
        {
            RawJson = token == null ? "null" : token.ToString(Formatting.None);
            value = token == null ? null : global::MiniJSON.Json.ToPlain(token);
        }

        public string RawJson { get; private set; }

        public List<string> Keys
        {
            get { return value is Dictionary<string, object> dict ? new List<string>(dict.Keys) : null; }
        }

        public T Value<T>()
        {
            try
            {
                return value is T t ? t : (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
            }
            catch (Exception e) when (e is InvalidCastException || e is FormatException || e is OverflowException)
            {
                return default(T);
            }
        }
    }

    public class FirebaseError
    {
        public FirebaseError(HttpStatusCode status, string message)
        {
            Status = status;
            Message = message;
        }

        public HttpStatusCode Status { get; private set; }
        public string Message { get; private set; }

        public override string ToString()
        {
            return (int)Status + " " + Message;
        }
    }

    // The query part of a REST request, e.g. orderBy="GuestID"&equalTo="ab12".
    public class FirebaseParam
    {
        private readonly string query;

        private FirebaseParam(string query)
        {
            this.query = query;
        }

        public static FirebaseParam Empty
        {
            get { return new FirebaseParam(string.Empty); }
        }

        private FirebaseParam Add(string name, string value)
        {
            return new FirebaseParam((query.Length == 0 ? string.Empty : query + "&") + name + "=" + Uri.EscapeDataString(value));
        }

        public FirebaseParam OrderByChild(string key) { return Add("orderBy", JsonConvert.ToString(key)); }
        public FirebaseParam OrderByKey() { return Add("orderBy", "\"$key\""); }
        public FirebaseParam EqualTo(string value) { return Add("equalTo", JsonConvert.ToString(value)); }
        public FirebaseParam LimitToFirst(int count) { return Add("limitToFirst", count.ToString()); }
        public FirebaseParam LimitToLast(int count) { return Add("limitToLast", count.ToString()); }
        public FirebaseParam PrintPretty() { return Add("print", "pretty"); }
        public FirebaseParam PrintSilent() { return Add("print", "silent"); }

        public static implicit operator string(FirebaseParam param)
        {
            return param.query;
        }

        public override string ToString()
        {
            return query;
        }
    }

    // Requests are answered in the order they are added.
    public class FirebaseQueue
    {
        /// <summary>
        /// autoStart is ignored. Each Add call is handed straight to the Firebase reference, so no
        /// request waits for an earlier one to finish. SimpleFirebaseUnity's queue holds requests
        /// until it is started and sends the next one only after the previous one completes.
        /// </summary>
        public FirebaseQueue(bool autoStart = true)
        {
        }

        public void AddQueueGet(Firebase firebase, string param = "") { firebase.GetValue(param); }
        public void AddQueueSet(Firebase firebase, object value, string param = "") { firebase.Run(Database.Op.Set, Database.ToToken(value), param); }
        public void AddQueueUpdate(Firebase firebase, object value, string param = "") { firebase.Run(Database.Op.Update, Database.ToToken(value), param); }
        public void AddQueueUpdate(Firebase firebase, string json, bool isJson, string param = "") { firebase.Run(Database.Op.Update, Database.ToToken(json, isJson), param); }
        public void AddQueuePush(Firebase firebase, object value, string param = "") { firebase.Run(Database.Op.Push, Database.ToToken(value), param); }
        public void AddQueuePush(Firebase firebase, string json, bool isJson, string param = "") { firebase.Push(json, isJson, param); }
        public void AddQueueDelete(Firebase firebase, string param = "") { firebase.Run(Database.Op.Delete, null, param); }

        public void AddQueueSetTimeStamp(Firebase firebase, string keyName, Action<Firebase, DataSnapshot> onSuccess = null, Action<Firebase, FirebaseError> onFailed = null)
        {
            firebase.Child(keyName, true).Run(Database.Op.Set, new JObject { [".sv"] = "timestamp" }, string.Empty, onSuccess, onFailed);
        }
    }

    // Reads its node every refreshRate seconds and reports when the value differs from the last one read.
    public class FirebaseObserver
    {
        public event Action<Firebase, DataSnapshot> OnChange;

        private readonly Firebase target;
        private readonly float refreshRate;
        private DateTime nextRead;
        private string lastJson;

        public FirebaseObserver(Firebase target, float refreshRate)
        {
            this.target = target;
            this.refreshRate = refreshRate;
        }

        public void Start()
        {
            Engine.Frame += Read;
        }

        public void Stop()
        {
            Engine.Frame -= Read;
        }

        private void Read()
        {
            if (DateTime.UtcNow < nextRead)
            {
                return;
            }
            nextRead = DateTime.UtcNow.AddSeconds(refreshRate);
            FirebaseError error;
            var snapshot = new DataSnapshot(Database.Apply(Database.Op.Get, target.FullKey, null, string.Empty, out error));
            if (error == null && snapshot.RawJson != lastJson)
            {
                lastJson = snapshot.RawJson;
                if (OnChange != null)
                {
                    OnChange(target, snapshot);
                }
            }
        }
    }
}

namespace SimpleFirebaseUnity.MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json) { return global::MiniJSON.Json.Deserialize(json); }
    }
}
