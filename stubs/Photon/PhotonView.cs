// Stand-in for Photon PUN classic's PhotonView, PunRPC, PhotonTargets, PhotonMessageInfo, PhotonStream, Photon.MonoBehaviour and InRoomChat (no Photon server here): RPCs run the [PunRPC] methods of the view's object for the targets present in this process.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

public enum PhotonTargets
{
    All, Others, MasterClient
}

public class PhotonMessageInfo
{
    public readonly PhotonPlayer sender;

    internal PhotonMessageInfo(PhotonPlayer sender)
    {
        this.sender = sender;
    }
}

public class PhotonStream
{
    public bool isWriting { get; internal set; }
}

public class PhotonView : UnityEngine.MonoBehaviour
{
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (InRoom(methodName) && (target == PhotonTargets.All || (target == PhotonTargets.MasterClient && PhotonNetwork.isMasterClient)))
            Execute(methodName, parameters);
    }

    public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
    {
        if (InRoom(methodName) && targetPlayer == PhotonNetwork.player)
            Execute(methodName, parameters);
    }

    static bool InRoom(string methodName)
    {
        if (PhotonNetwork.room == null)
            Debug.LogError("PhotonView.RPC(\"" + methodName + "\") needs a room. Client state: " + PhotonNetwork.connectionStateDetailed);
        return PhotonNetwork.room != null;
    }

    void Execute(string methodName, object[] parameters)
    {
        object[] withInfo = parameters.Concat(new object[] { new PhotonMessageInfo(PhotonNetwork.player) }).ToArray();
        bool found = false;
        foreach (UnityEngine.MonoBehaviour mb in GetComponents<UnityEngine.MonoBehaviour>())
        {
            foreach (MethodInfo m in mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (m.Name != methodName || !m.IsDefined(typeof(PunRPC), true))
                    continue;
                object[] args = Fits(m, parameters) ? parameters : Fits(m, withInfo) ? withInfo : null;
                if (args == null)
                    continue;
                m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null);
                found = true;
            }
        }
        if (!found)
            Debug.LogError("PhotonView on " + name + " has no [PunRPC] method \"" + methodName + "\" taking " + parameters.Length + " argument(s) of the types sent.");
    }

    static bool Fits(MethodInfo m, object[] args)
    {
        ParameterInfo[] ps = m.GetParameters();
        return ps.Length == args.Length && ps.Select((p, i) => args[i] == null ? !p.ParameterType.IsValueType : p.ParameterType.IsInstanceOfType(args[i])).All(ok => ok);
    }
}

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView
        {
            get { return GetComponent<PhotonView>(); }
        }
    }
}

public class InRoomChat : Photon.MonoBehaviour
{
    public readonly System.Collections.Generic.List<string> messages = new System.Collections.Generic.List<string>();

    public void AddLine(string newLine)
    {
        messages.Add(newLine);
    }
}
