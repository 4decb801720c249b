/*
 * Receives the Photon RPCs that PhotonNetworkConnection sends and hands them to the game. Each
 * [PunRPC] method turns int arguments back into PlayerNo, Power or MovementSide, and JSON payloads
 * back into their data types with vectors restored by CustomVector.GetVector. It then calls the
 * matching static RaiseOn method of MultiPlayerGameManager. A few handlers write straight into
 * MultiPlayerGameManager.Instance instead: the player name list, the local multiplayer player
 * limit and the view id list. Each parameter list must match the sender's arguments in order and
 * type for Photon to find the method.
 */
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

public class PhotonNetworkRPC : MonoBehaviour
{

    /// <summary>
    /// The seconds value is forwarded unchanged to the start-time counter event.
    /// </summary>
    [PunRPC]
    public void OnGameStartTime(int seconds)
    {
        MultiPlayerGameManager.RaiseOnNetwrokStartGameTimeCounter(seconds);
    }

        

    [PunRPC]
    public void NetworkSendDeactivation(int no)
    {
        MultiPlayerGameManager.RaiseOnNetworkShieldDeactivation((PlayerNo)no);
    }

    [PunRPC]
    public void NetworkInvisibleActive(int no)
    {


        MultiPlayerGameManager.RaiseOnNetworkInvisibleActive((PlayerNo)no);
    }

    [PunRPC]
    public void NetworkShieldActive(int no)
    {
        MultiPlayerGameManager.RaiseOnNetworkShieldActive((PlayerNo)no);   
    }

    [PunRPC]
    public void ReverseControl(int pNo)
    {
        MultiPlayerGameManager.RaiseOnReversePowerControl((PlayerNo)pNo);
    }

    [PunRPC]
    public void SlowMotion(int pNo, float powerTime, float powerStrength)
    {

        MultiPlayerGameManager.RaiseOnSlowMotion((PlayerNo)pNo, powerTime, powerStrength);
    }

    /// <summary>
    /// Fired with PhotonTargets.All, so it also runs on the client that sent it.
    /// </summary>
    [PunRPC]
    public void RemoveDesconnectedPlayer(int pNo)
    {
        MultiPlayerGameManager.RaiseOnNetworkPlayerDisconnect((PlayerNo)pNo);
    }

    /// <summary>
    /// The name is appended only when the list already exists, for example after SetPlayerNames has
    /// created it; while the list is null the name is dropped.
    /// </summary>
    [PunRPC]
    public void OnPlayerNameReceived(string name)
    {
        if (MultiPlayerGameManager.Instance.playerNames != null)
            MultiPlayerGameManager.Instance.playerNames.Add(name);
    }

    [PunRPC]
    public void SetMaxPlayers(int maxPlayers)
    {
        // Overwrites the limit with whatever the sender passed, with no range check here.
        MultiPlayerGameManager.Instance.maxPlayersInLocalMultiplayer = maxPlayers;
    }

    [PunRPC]
    public void NetworkPowerUpdate(int power, int playerNo)
    {

        MultiPlayerGameManager.RaiseOnNetworkPowerUpdate((Power)power, (PlayerNo)playerNo);
    }

    [PunRPC]
    public void NetworkPositionAndSide(string data)
    {
        // The string must be the JSON of a PositionAndSideData; pos is converted back to a Vector3
        // before the event is raised.
        var d = Newtonsoft.Json.JsonConvert
            .DeserializeObject<PositionAndSideData>(data);
        MultiPlayerGameManager.RaiseOnNetworkPositionAndSide(CustomVector.GetVector(d.pos), d.lastSide, d.pNo);
    }

    [PunRPC]
    public void OnSetViewIDS(int[] ids)
    {
        // A fresh list is built from the array, replacing any earlier list rather than adding to
        // it.
        MultiPlayerGameManager.Instance.viewIDs = new List<int>(ids);
    }

    [PunRPC]
    public void GridConfirmation()
    {
        
    }

    [PunRPC]
    public void SetPlayerNames(string nameData)
    {

        // MiniJSON parses the text, and the result is cast to a list, so the text is expected to
        // be a JSON array. For example, a two-string array yields a two-entry list holding those
        // strings.
        List<object> names = Json.Deserialize(nameData) as List<object>;

        // The list is recreated on every call, so repeated calls replace the names, while
        // OnPlayerNameReceived appends to them.
        MultiPlayerGameManager.Instance.playerNames = new List<string>();

        foreach(object o in names)
        {
            MultiPlayerGameManager.Instance.playerNames.Add(o.ToString());
        }
    }

    [PunRPC]
    public void NetworkChat(string message)
    {


    }

    [PunRPC]
    public void OnGrid(string data)
    {

    }

    /// <summary>
    /// Sent to All, so the sender builds the level too.
    /// </summary>
    [PunRPC]
    public void OnSeed(int seed, int rows, int columns, int levelIndex)
    {

        // If no GridGenerator exists yet, the gameplay object is activated first. The next line
        // calls GridGenerator.Instance without another check, so that activation must make the
        // instance available.
        if (!GridGenerator.Instance)
        {
            GameManager.Instance.gamePlay.SetActive(true);
        }

        GridGenerator.Instance.GenerateLevel(
            seed, rows, columns, levelIndex);

    }

    [PunRPC]
    public void OnStartGame(int playerNo)
    {
        // The player number is passed on as a plain int, without conversion to PlayerNo.
        MultiPlayerGameManager.RaiseOnNetwrokStartGame(playerNo);
    }

    [PunRPC]
    public void NetworkInputSide(int side)
    {
        MultiPlayerGameManager.RaiseOnNetworkInputSide((MovementSide)side);
    }

    [PunRPC]
    public void NetworkBomb(string bombData)
    {

        // Decodes the BombData JSON; both stored vectors are converted back before the bomb event
        // is raised.
        var d = Newtonsoft.Json.JsonConvert
            .DeserializeObject<BombData>(bombData);


        MultiPlayerGameManager.RaiseOnNetworkBomb(CustomVector.GetVector(d.bombPosition), d.pNo,CustomVector.GetVector(d.playerPosition),d.lastSide);
    }
    
    [PunRPC]
    public void NetworkBrick(string brickData)
    {
        var d = Newtonsoft.Json.JsonConvert
            .DeserializeObject<BrickData>(brickData);


        MultiPlayerGameManager.RaiseOnNetworkBrick(CustomVector.GetVector(d.brickPosition), d.pNo, CustomVector.GetVector(d.playerPosition), d.lastSide);
    }

    [PunRPC]
    public void NetworkBrickBullet(string brickBulletData)
    {
        // The bullet handlers share one pattern: decode the JSON, restore the direction and player
        // position, then raise the event for that bullet kind.
        var d = Newtonsoft.Json.JsonConvert
            .DeserializeObject<BrickBulletData>(brickBulletData);


        MultiPlayerGameManager.RaiseOnNetworkBrickBullet(CustomVector.GetVector(d.direction), d.pNo, CustomVector.GetVector(d.playerPosition), d.lastSide);
    }

    [PunRPC]
    public void NetworkBombBullet(string bombBulletData)
    {
        var d = Newtonsoft.Json.JsonConvert
            .DeserializeObject<BombBulletData>(bombBulletData);


        MultiPlayerGameManager.RaiseOnNetworkBombBullet(CustomVector.GetVector(d.direction), d.pNo, CustomVector.GetVector(d.playerPosition), d.lastSide);

    }

    [PunRPC]
    public void NetworkPlayerBullet(string playerBulletData)
    {
        var d = Newtonsoft.Json.JsonConvert
            .DeserializeObject<PlayerBulletData>(playerBulletData);


        MultiPlayerGameManager.RaiseOnNetworkPlayerBullet(CustomVector.GetVector(d.direction), d.pNo, CustomVector.GetVector(d.playerPosition), d.lastSide);
    }

    [PunRPC]
    public void NetworkLaserBullet(string laserBulletData)
    {
        var d = Newtonsoft.Json.JsonConvert
            .DeserializeObject<LaserBulletData>(laserBulletData);

        MultiPlayerGameManager.RaiseOnNetworkLaserBullet(CustomVector.GetVector(d.direction), d.pNo, CustomVector.GetVector(d.playerPosition), d.lastSide);
    }

    [PunRPC]
    public void NetworkPosition(Vector3 pos)
    {
        
        // Vector3 arrives as a native Photon argument, so no decoding is needed.
        MultiPlayerGameManager.RaiseOnNetworkPosition(pos);
    }

    [PunRPC]
    public void OnNetworkBomberManKilled(Vector3 pos, int pNo, int killerNo)
    {

        // Raises the kill event with the victim and the killer as PlayerNo values.
        MultiPlayerGameManager.RaiseOnNetworkManKilled(pos, (PlayerNo)pNo, (PlayerNo)killerNo);

    }

    [PunRPC]
    public void OnRespwanNetworkPlayer(int pNo, Vector3 pos)
    {
        MultiPlayerGameManager.RaiseOnNetworkRespawnPlayer((PlayerNo)pNo, pos);
    }

    [PunRPC]
    public void MixCharacterPower(int pNo, int characterIndex, float powerTime, float powerStrength)
    {
        // Character index and power values are forwarded as received; only the player number is
        // converted.
        MultiPlayerGameManager.RaiseOnMixCharacterPower((PlayerNo)pNo, characterIndex, powerTime, powerStrength);
    }

    [PunRPC]
    public void UniversalBombBlast()
    {
        MultiPlayerGameManager.RaiseOnNetworkUniversalBombBlast();
    }

    [PunRPC]
    public void DropCrown(Vector3 crownPos, int playerNo)
    {
        // The crown position comes as a Vector3 and is forwarded with the player number.
        MultiPlayerGameManager.RaiseOnNetworkCrownDrop(crownPos,(PlayerNo)playerNo);
    }

    

}
