/*
 * Sends chat text by Photon RPC to all clients, including the sender, and each receiver raises a
 * static event with the sending player's name and the text.
 */
using UnityEngine;

[RequireComponent(typeof(PhotonView))]
public class ChatManager : Photon.MonoBehaviour
{

    public delegate void OnChatMessage(string sender, string message);

    public static event OnChatMessage onChatMessage;

    public static  ChatManager Instance;

	void Awake()
	{
		Instance = this;
	}

    public void SendChat(string message)
    {
		photonView.RPC ("Chat", PhotonTargets.All, message);
    }

    [PunRPC]
    public void Chat(string message, PhotonMessageInfo sender)
    {
        if (onChatMessage != null)
        { 
            onChatMessage(sender.sender.name , message );
        }
    }
}
