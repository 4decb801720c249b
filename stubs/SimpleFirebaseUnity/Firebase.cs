// Stand-in for SimpleFirebaseUnity's Firebase (no network here): a reference into the in-process Database; answers on a later frame.
using System;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace SimpleFirebaseUnity
{
    public class Firebase
    {
        public event Action<Firebase, DataSnapshot> OnGetSuccess, OnSetSuccess, OnUpdateSuccess, OnPushSuccess, OnDeleteSuccess;
        public event Action<Firebase, FirebaseError> OnGetFailed, OnSetFailed, OnUpdateFailed, OnPushFailed, OnDeleteFailed;

        private readonly string host;

        private Firebase(string host, string fullKey)
        {
            this.host = host;
            FullKey = fullKey;
            Key = fullKey.Substring(fullKey.LastIndexOf('/') + 1);
        }

        public string Key { get; private set; }
        public string FullKey { get; private set; }
        public string Endpoint { get { return "https://" + host + "/" + FullKey + ".json"; } }

        public static Firebase CreateNew(string host, string credential = "")
        {
            // The credential is ignored, so nothing is authenticated. SimpleFirebaseUnity sends it
            // as the auth parameter of every request.
            return new Firebase(host, string.Empty);
        }

        public static DateTime TimeStampToDateTime(long unixTimeStamp)
        {
            return DateTimeOffset.FromUnixTimeMilliseconds(unixTimeStamp).UtcDateTime;
        }

        public Firebase Child(string path, bool inheritCallback = false)
        {
            Firebase child = new Firebase(host, Database.Join(FullKey, path));
            if (inheritCallback)
            {
                child.OnGetSuccess = OnGetSuccess;
                child.OnSetSuccess = OnSetSuccess;
                child.OnUpdateSuccess = OnUpdateSuccess;
                child.OnPushSuccess = OnPushSuccess;
                child.OnDeleteSuccess = OnDeleteSuccess;
                child.OnGetFailed = OnGetFailed;
                child.OnSetFailed = OnSetFailed;
                child.OnUpdateFailed = OnUpdateFailed;
                child.OnPushFailed = OnPushFailed;
                child.OnDeleteFailed = OnDeleteFailed;
            }
            return child;
        }

        public void GetValue(string param = "")
        {
            Run(Database.Op.Get, null, param);
        }

        public void Push(string json, bool isJson, string param = "")
        {
            Run(Database.Op.Push, Database.ToToken(json, isJson), param);
        }

        public void GetRules(Action<Firebase, DataSnapshot> onSuccess, Action<Firebase, FirebaseError> onFailed)
        {
            Run(Database.Op.Rules, null, string.Empty, onSuccess, onFailed);
        }

        // The request is answered at the start of the next frame, through the handlers attached by then.
        internal void Run(Database.Op op, JToken data, string param, Action<Firebase, DataSnapshot> onSuccess = null, Action<Firebase, FirebaseError> onFailed = null)
        {
            Engine.Post(() =>
            {
                FirebaseError error;
                // The request runs synchronously against the local file inside the frame callback,
                // not over HTTP as in SimpleFirebaseUnity, so it succeeds or fails within that one
                // frame.
                JToken result = Database.Apply(op, FullKey, data, param, out error);
                if (error != null)
                {
                    Action<Firebase, FirebaseError> failed = onFailed ?? (op == Database.Op.Get ? OnGetFailed : op == Database.Op.Set ? OnSetFailed
                        : op == Database.Op.Update ? OnUpdateFailed : op == Database.Op.Push ? OnPushFailed : op == Database.Op.Delete ? OnDeleteFailed : null);
                    if (failed != null)
                    {
                        failed(this, error);
                    }
                    return;
                }
                Action<Firebase, DataSnapshot> success = onSuccess ?? (op == Database.Op.Get ? OnGetSuccess : op == Database.Op.Set ? OnSetSuccess
                    : op == Database.Op.Update ? OnUpdateSuccess : op == Database.Op.Push ? OnPushSuccess : op == Database.Op.Delete ? OnDeleteSuccess : null);
                if (success != null)
                {
                    success(this, new DataSnapshot(result));
                }
            });
        }
    }
}
