/*
 * Sends this client's game events to the other Photon clients through the wrapped PhotonView. Each
 * method fires one RPC whose name matches a [PunRPC] method in PhotonNetworkRPC, so a name or
 * argument list changed on one side only stops that call from being dispatched. Enum values are
 * cast to int before sending. Composite payloads (bomb, brick, bullets, position-and-side) are
 * packed into a data object, with vectors passed through CustomVector.GetCustomVector, and sent as
 * one JSON string that the receiver deserializes into the same type. Most calls target Others, but
 * slow motion, player removal and the seed go to All, the grid confirmation goes only to the
 * master client, and the game start goes to one chosen player.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class PhotonNetworkConnection : INetwork
{

    /// <summary>
    /// Every RPC in this class goes out through this view, so each receiving client dispatches it
    /// on its own copy of the same view.
    /// </summary>
    public PhotonView photonView;

    public PhotonNetworkConnection(PhotonView photonView)
    {
        this.photonView = photonView;
    }

    /// <summary>
    /// With a player given, only that client receives the seconds; with null, which is the default,
    /// every other client does and the sender does not.
    /// </summary>
    public void SendGameStartTime(int seconds, PhotonPlayer player = null)
    {
        if (player != null)
        {
            photonView.RPC("OnGameStartTime", player, seconds);
        }
        else
        {
            photonView.RPC("OnGameStartTime", PhotonTargets.Others, seconds);
        }
    }

    

    public void SendShieldDeactivation(PlayerNo pNo)
    {
        photonView.RPC("NetworkSendDeactivation", PhotonTargets.Others, (int)pNo);
    }

    public void SendInvisiblePower(PlayerNo pNo)
    {

        photonView.RPC("NetworkInvisibleActive", PhotonTargets.Others, (int)pNo);
    }

    public void SendActiveShield(PlayerNo pNo)
    {
        photonView.RPC("NetworkShieldActive", PhotonTargets.Others, (int)pNo);
    }

    /// <summary>
    /// Sent to All, so the sender also gets the RPC and raises the slow-motion event through the
    /// same path as the remote clients.
    /// </summary>
    public void SendSlowMotionPower(PlayerNo pNo, float powerTime, float powerStrength)
    {

        photonView.RPC("SlowMotion", PhotonTargets.All, (int)pNo, powerTime, powerStrength);
    }

    public void SendReverseControlPower(PlayerNo pNo)
    {
        photonView.RPC("ReverseControl", PhotonTargets.Others, (int)pNo);
    }

    

    
    public void SetViewIDS(List<int> ids)
    {
        // The list is converted to an int array for sending; the receiver builds a new List<int>
        // from it.
        photonView.RPC("OnSetViewIDS", PhotonTargets.Others, ids.ToArray());
    }

    public void SendRemoveDisconnectedPlayer(PlayerNo no)
    {
        // Sent to All, so the sender's own handler also raises the disconnect event for this
        // player number.
        photonView.RPC("RemoveDesconnectedPlayer", PhotonTargets.All, (int)no);
    }

    public void SendPowerUpdate(Power power, PlayerNo playerNo)
    {
        photonView.RPC("NetworkPowerUpdate", PhotonTargets.Others, (int)power, (int)playerNo);
    }

    public void SendPositionAndSide(Vector3 pos, MovementSide side, PlayerNo playerNo)
    {
        // The payload travels as a single JSON string argument; the receiver turns pos back into a
        // Vector3 with CustomVector.GetVector.
        var d = new PositionAndSideData()
        {
            pos = CustomVector.GetCustomVector(pos),
            lastSide = side,
            pNo = playerNo
        };

        photonView.RPC("NetworkPositionAndSide", PhotonTargets.Others,
        Newtonsoft.Json.JsonConvert.SerializeObject(d));

    }

    public void SendGridConfirmationToTheServer()
    {
        // Only the master client receives this RPC; the sender gets nothing back through this
        // call.
        photonView.RPC("GridConfirmation", PhotonTargets.MasterClient);
    }

    public void StartNetworkGame(PlayerNo playerNo, PhotonPlayer player)
    {
        photonView.RPC("OnStartGame", player, (int)playerNo);
    }

    /// <summary>
    /// Sent to All, so every client, the sender included, builds its level from the same seed,
    /// rows, columns and level index and ends up with the same grid.
    /// </summary>
    public void SendSeed(int seed, int rows, int columns, int levelIndex)
    {
       

        photonView.RPC("OnSeed", PhotonTargets.All, seed, rows, columns, levelIndex);

    }

    public void SendBomb(Vector3 pos, PlayerNo pNo, Vector3 pPos, MovementSide lastSide)
    {


        // Both the bomb position and the dropping player's position and last side travel in one
        // payload.
        var d = new BombData()
        {
            bombPosition = CustomVector.GetCustomVector(pos),
            pNo = pNo,
            playerPosition = CustomVector.GetCustomVector(pPos),
            lastSide = lastSide
        };

        photonView.RPC("NetworkBomb", PhotonTargets.Others, Newtonsoft.Json.JsonConvert.SerializeObject(d));
    }

    public void SendBrickBullet(Vector3 dir, PlayerNo pNo, Vector3 pPos, MovementSide side)
    {
        // The four bullet senders build the same payload shape, a direction plus the shooter's
        // position and side, and differ only in data type and RPC name.
        var d = new BrickBulletData()
        {
            direction = CustomVector.GetCustomVector(dir),
            pNo = pNo,
            playerPosition = CustomVector.GetCustomVector(pPos),
            lastSide = side
        };

        photonView.RPC("NetworkBrickBullet", PhotonTargets.Others, Newtonsoft.Json.JsonConvert.SerializeObject(d));
    }

    public void SendBombBullet(Vector3 dir, PlayerNo pNo, Vector3 pPos, MovementSide side)
    {
        var d = new BombBulletData()
        {
            direction = CustomVector.GetCustomVector(dir),
            pNo = pNo,
            playerPosition = CustomVector.GetCustomVector(pPos),
            lastSide = side
        };

        photonView.RPC("NetworkBombBullet", PhotonTargets.Others, Newtonsoft.Json.JsonConvert.SerializeObject(d));

    }

    public void SendPlayerBullet(Vector3 dir, PlayerNo pNo, Vector3 pPos, MovementSide side)
    {
        var d = new PlayerBulletData()
        {
            direction = CustomVector.GetCustomVector(dir),
            pNo = pNo,
            playerPosition = CustomVector.GetCustomVector(pPos),
            lastSide = side
        };

        photonView.RPC("NetworkPlayerBullet", PhotonTargets.Others, Newtonsoft.Json.JsonConvert.SerializeObject(d));
    }

    public void SendLaserBullet(Vector3 dir, PlayerNo pNo, Vector3 pPos, MovementSide side)
    {
        var d = new LaserBulletData()
        {
            direction =  CustomVector.GetCustomVector(dir),
            pNo = pNo,
            playerPosition = CustomVector.GetCustomVector(pPos),
            lastSide = side
        };

        photonView.RPC("NetworkLaserBullet", PhotonTargets.Others, Newtonsoft.Json.JsonConvert.SerializeObject(d));
    }

    public void SendBomberManKilled(Vector3 pos, PlayerNo pNo, PlayerNo killerNo)
    {

        // The Vector3 is passed as a direct RPC argument, not as JSON, with the victim and killer
        // numbers as ints.
        photonView.RPC("OnNetworkBomberManKilled", PhotonTargets.Others, pos, (int)pNo, (int)killerNo);

    }

   

    public void SendSideInput(MovementSide side)
    {
        photonView.RPC("NetworkInputSide", PhotonTargets.Others, (int)side);
    }

    public void SendPosition(Vector3 pos)
    {
        photonView.RPC("NetworkPosition", PhotonTargets.Others, pos);
    }





    public void RespawnNetworkPlayer(PlayerNo pNo, Vector3 pos)
    {
        // Position is sent as a native Vector3 argument after the player number.
        photonView.RPC("OnRespwanNetworkPlayer", PhotonTargets.Others, (int)pNo, pos);
    }

    public void SendMixCharacterPower(PlayerNo pNo, int characterIndex, float powerTime, float powerStrength)
    {
        photonView.RPC("MixCharacterPower", PhotonTargets.Others, (int)pNo, characterIndex, powerTime, powerStrength);
    }

    public void SendUniversalBombBlast()
    {
        photonView.RPC("UniversalBombBlast", PhotonTargets.Others);
    }

    public void SendDropCrown(Vector3 crownPos, PlayerNo playerNo)
    {
        // The crown position goes as a Vector3 argument, followed by the player number as an int.
        photonView.RPC("DropCrown", PhotonTargets.Others, crownPos, (int)playerNo);
    }

    public void SendBrick(Vector3 pos, PlayerNo pNo, Vector3 pPos, MovementSide lastSide)
    {

        var d = new BrickData()
        {
            brickPosition = CustomVector.GetCustomVector(pos),
            pNo = pNo,
            playerPosition = CustomVector.GetCustomVector(pPos),
            lastSide = lastSide
        };

        // Packed like SendBomb, with the brick position in place of the bomb position.
        photonView.RPC("NetworkBrick", PhotonTargets.Others, Newtonsoft.Json.JsonConvert.SerializeObject(d));
    }


    

}
