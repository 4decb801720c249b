// Stand-in for Photon PUN classic's PhotonView, PunRPC, PhotonTargets, PhotonMessageInfo, PhotonStream, Photon.MonoBehaviour and InRoomChat (no Photon server here): an RPC runs the [PunRPC] methods of the view's object here when this client is a target and goes to the room's log for the others, whose same view (found by its object's path, both build the same scene) runs it.
using System;
using System.Collections.Generic;
using System.Linq;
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
        if (!InRoom(methodName))
            return;
        bool here = target == PhotonTargets.All || (target == PhotonTargets.MasterClient && PhotonNetwork.isMasterClient);
        if (here)
            Execute(methodName, parameters, PhotonNetwork.player);
        if (target != PhotonTargets.MasterClient || !here)
            PhotonNetwork.Send(Path, methodName, target == PhotonTargets.MasterClient ? -1 : 0, parameters);
    }

    public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
    {
        if (!InRoom(methodName))
            return;
        if (targetPlayer == PhotonNetwork.player)
            Execute(methodName, parameters, PhotonNetwork.player);
        else
            PhotonNetwork.Send(Path, methodName, targetPlayer.ID, parameters);
    }

    // An RPC from another client's log, run by the view with the same path here.
    internal static void Receive(string path, string methodName, object[] parameters, PhotonPlayer sender)
    {
        PhotonView view = FindObjectsOfType<PhotonView>().FirstOrDefault(v => v.Path == path);
        if (view)
            Engine.Guard(() => view.Execute(methodName, parameters, sender));
        else
            Debug.LogError("Received RPC \"" + methodName + "\" for view " + path + " that does not exist here.");
    }

    static bool InRoom(string methodName)
    {
        if (PhotonNetwork.room == null)
            Debug.LogError("PhotonView.RPC(\"" + methodName + "\") needs a room. Client state: " + PhotonNetwork.connectionStateDetailed);
        return PhotonNetwork.room != null;
    }

    void Execute(string methodName, object[] parameters, PhotonPlayer sender)
    {
        List<Action> calls = Engine.Rpcs(gameObject, methodName, typeof(PunRPC), parameters, parameters.Concat(new object[] { new PhotonMessageInfo(sender) }).ToArray());
        calls.ForEach(call => call());
        if (calls.Count == 0)
            Debug.LogError("PhotonView on " + name + " has no [PunRPC] method \"" + methodName + "\" taking " + parameters.Length + " argument(s) of the types sent.");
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
