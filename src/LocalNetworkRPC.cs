/*
 * Carries game events between devices over Unity's legacy networking. LocalNetworkConnection is
 * the sending side: each method calls an RPC on its NetworkView by string name, and the receiver
 * runs the identically named [RPC] method in LocalNetworkRPC. Those methods turn ints back into
 * enums and raise static events on MultiPlayerGameManager. Compound payloads are packed into data
 * objects and serialized to one JSON string with Newtonsoft, then decoded on arrival. Starting a
 * game runs in order: the seed goes out, clients confirm their grid to the server, and then the
 * server sends names and a start number to each player.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;
using Newtonsoft.Json;

public class LocalNetworkConnection : INetwork
{
   /// <summary>
   /// All sends go through this view. The RPC names passed to it must match the LocalNetworkRPC
   /// method names exactly, spelling included, or nothing runs on arrival.
   /// </summary>
   public NetworkView nView;
 
   public LocalNetworkConnection(NetworkView nView)
   {
    this.nView = nView;
   }

   public void SendGameStartTime(int seconds, PhotonPlayer player = null)
   {
   }

   public void SendShieldDeactivation(PlayerNo pNo)
   {
    // RPCMode.All also runs the handler on the sender, so power effects apply everywhere through
    // the same event. Calls using Others rely on the sender having already applied the change
    // locally.
    nView.RPC("NetworkSendDeactivation", RPCMode.All, (int)pNo);
   }

   public void SendInvisiblePower(PlayerNo pNo)
   {
    nView.RPC("NetworkInvisibleActive", RPCMode.All, (int)pNo);
   }

   public void SendActiveShield(PlayerNo pNo)
   {
    nView.RPC("NetworkShieldActive", RPCMode.All, (int)pNo);
   }

   public void SendSlowMotionPower(PlayerNo pNo, float powerTime, float powerStrength)
   {
    nView.RPC("SlowMotion", RPCMode.All, (int)pNo, powerTime, powerStrength);
   }

   public void SendReverseControlPower(PlayerNo pNo)
   {
    nView.RPC("ReverseControl", RPCMode.All, (int)pNo);
   }

   public void SetViewIDS(List<int> ids)
   {
    // Sent only to the other peers; the sender keeps its own list.
    nView.RPC("OnSetViewIDS", RPCMode.Others, new object[]{ids.ToArray()});
   }

   public void SendRemoveDisconnectedPlayer(PlayerNo no)
   {
    nView.RPC("RemoveDesconnectedPlayer", RPCMode.All, (int)no);
   }

   public void SendPowerUpdate(Power power, PlayerNo playerNo)
   {
    nView.RPC("NetworkPowerUpdate", RPCMode.Others, (int)power, (int)playerNo);
   }

   public void SendPositionAndSide(Vector3 pos, MovementSide side, PlayerNo playerNo)
   {
    // Position, side and player travel as one JSON string. The vector is converted to CustomVector
    // first and converted back with CustomVector.GetVector on the receiving side.
    PositionAndSideData data = new PositionAndSideData();
    CustomVector v = CustomVector.GetCustomVector(pos);
    data.pos = v;
    data.lastSide = side;
    data.pNo = playerNo;
    nView.RPC("NetworkPositionAndSide", RPCMode.Others, JsonConvert.SerializeObject(data));
   }

   public void SendGridConfirmationToTheServer()
   {
    // Only clients report. On the server this call does nothing, and the server counts the reports
    // in GridConfirmation.
    if (Network.isClient)
    {
     nView.RPC("GridConfirmation", RPCMode.Server);
    }
   }

   public void StartNetworkGame(PlayerNo playerNo, PhotonPlayer player)
   {
   }

   public void SendSeed(int seed, int rows, int columns, int levelIndex)
   {
    // OnSeed runs on every peer, the host included, so all of them build the level from the same
    // seed, rows, columns and level index.
    nView.RPC("OnSeed", RPCMode.All, seed, rows, columns, levelIndex);
    // The host sets its own limit from Network.maxConnections, then broadcasts it so that clients
    // hold the same value through SetMaxPlayers.
    MultiPlayerGameManager.Instance.maxPlayersInLocalMultiplayer = Network.maxConnections;
    nView.RPC("SetMaxPlayers", RPCMode.All, MultiPlayerGameManager.Instance.maxPlayersInLocalMultiplayer);
   }

   public void SendBomb(Vector3 pos, PlayerNo pNo, Vector3 pPos, MovementSide lastSide)
   {
    // Both the bomb position and the dropping player's position and facing are sent, so receivers
    // can place the player as well as the bomb.
    var data = new BombData();
    data.bombPosition = CustomVector.GetCustomVector(pos);
    data.pNo = pNo;
    data.playerPosition = CustomVector.GetCustomVector(pPos);
    data.lastSide = lastSide;
    nView.RPC("NetworkBomb", RPCMode.Others, JsonConvert.SerializeObject(data));
   }

   public void SendBrick(Vector3 pos, PlayerNo pNo, Vector3 pPos, MovementSide lastSide)
   {
    var data = new BrickData();
    data.brickPosition = CustomVector.GetCustomVector(pos);
    data.pNo = pNo;
    data.playerPosition = CustomVector.GetCustomVector(pPos);
    data.lastSide = lastSide;
    nView.RPC("NetworkBrick", RPCMode.Others, JsonConvert.SerializeObject(data));
   }

   public void SendBrickBullet(Vector3 dir, PlayerNo pNo, Vector3 pPos, MovementSide side)
   {
    // The bullet sends follow the bomb pattern, with a direction vector in place of a position.
    // Each bullet kind has its own data type and RPC name.
    var data = new BrickBulletData();
    data.direction = CustomVector.GetCustomVector(dir);
    data.pNo = pNo;
    data.playerPosition = CustomVector.GetCustomVector(pPos);
    data.lastSide = side;
    nView.RPC("NetworkBrickBullet", RPCMode.Others, JsonConvert.SerializeObject(data));
   }

   public void SendBombBullet(Vector3 dir, PlayerNo pNo, Vector3 pPos, MovementSide side)
   {
    var data = new BombBulletData();
    data.direction = CustomVector.GetCustomVector(dir);
    data.pNo = pNo;
    data.playerPosition = CustomVector.GetCustomVector(pPos);
    data.lastSide = side;
    nView.RPC("NetworkBombBullet", RPCMode.Others, JsonConvert.SerializeObject(data));
   }

   public void SendPlayerBullet(Vector3 dir, PlayerNo pNo, Vector3 pPos, MovementSide side)
   {
    var data = new PlayerBulletData();
    data.direction = CustomVector.GetCustomVector(dir);
    data.pNo = pNo;
    data.playerPosition = CustomVector.GetCustomVector(pPos);
    data.lastSide = side;
    nView.RPC("NetworkPlayerBullet", RPCMode.Others, JsonConvert.SerializeObject(data));
   }

   public void SendLaserBullet(Vector3 dir, PlayerNo pNo, Vector3 pPos, MovementSide side)
   {
    var data = new LaserBulletData();
    data.direction = CustomVector.GetCustomVector(dir);
    data.pNo = pNo;
    data.playerPosition = CustomVector.GetCustomVector(pPos);
    data.lastSide = side;
    nView.RPC("NetworkLaserBullet", RPCMode.Others, JsonConvert.SerializeObject(data));
   }

   public void SendBomberManKilled(Vector3 pos, PlayerNo pNo, PlayerNo killerNo)
   {
    // Vector3 is passed directly as an RPC argument here, so only the enums are converted to int.
    nView.RPC("OnNetworkBomberManKilled", RPCMode.Others, pos, (int)pNo, (int)killerNo);
   }

   public void SendSideInput(MovementSide side)
   {
    nView.RPC("NetworkInputSide", RPCMode.Others, (int)side);
   }

   public void SendPosition(Vector3 pos)
   {
    nView.RPC("NetworkPosition", RPCMode.Others, pos);
   }

   public void RespawnNetworkPlayer(PlayerNo pNo, Vector3 pos)
   {
    nView.RPC("OnRespwanNetworkPlayer", RPCMode.Others, (int)pNo, pos);
   }

   public void SendMixCharacterPower(PlayerNo pNo, int characterIndex, float powerTime, float powerStrength)
   {
    nView.RPC("MixCharacterPower", RPCMode.Others, (int)pNo, characterIndex, powerTime, powerStrength);
   }

   public void SendUniversalBombBlast()
   {
    nView.RPC("UniversalBombBlast", RPCMode.Others);
   }

   public void SendDropCrown(Vector3 crownPos, PlayerNo playerNo)
   {
    nView.RPC("DropCrown", RPCMode.Others, crownPos, (int)playerNo);
   }

}

/// <summary>
/// Receiving side of LocalNetworkConnection. The method names form the wire protocol, so renaming
/// one breaks the matching send.
/// </summary>
public class LocalNetworkRPC : MonoBehaviour
{
   [RPC]
   public void OnGameStartTime(int seconds)
   {
    MultiPlayerGameManager.RaiseOnNetwrokStartGameTimeCounter(seconds);
   }

   [RPC]
   public void NetworkSendDeactivation(int no)
   {
    MultiPlayerGameManager.RaiseOnNetworkShieldDeactivation((PlayerNo)no);
   }

   [RPC]
   public void NetworkInvisibleActive(int no)
   {
    MultiPlayerGameManager.RaiseOnNetworkInvisibleActive((PlayerNo)no);
   }

   [RPC]
   public void NetworkShieldActive(int no)
   {
    MultiPlayerGameManager.RaiseOnNetworkShieldActive((PlayerNo)no);
   }

   [RPC]
   public void ReverseControl(int pNo)
   {
    MultiPlayerGameManager.RaiseOnReversePowerControl((PlayerNo)pNo);
   }

   [RPC]
   public void SlowMotion(int pNo, float powerTime, float powerStrength)
   {
    MultiPlayerGameManager.RaiseOnSlowMotion((PlayerNo)pNo, powerTime, powerStrength);
   }

   [RPC]
   public void RemoveDesconnectedPlayer(int pNo)
   {
    MultiPlayerGameManager.RaiseOnNetworkPlayerDisconnect((PlayerNo)pNo);
   }

   [RPC]
   public void OnPlayerNameReceived(string name)
   {
    // Names that arrive before playerNames is created are dropped, not queued.
    if (MultiPlayerGameManager.Instance.playerNames != null)
    {
     MultiPlayerGameManager.Instance.playerNames.Add(name);
    }
   }

   [RPC]
   public void SetMaxPlayers(int maxPlayers)
   {
    MultiPlayerGameManager.Instance.maxPlayersInLocalMultiplayer = maxPlayers;
   }

   [RPC]
   public void NetworkPowerUpdate(int power, int playerNo)
   {
    MultiPlayerGameManager.RaiseOnNetworkPowerUpdate((Power)power, (PlayerNo)playerNo);
   }

   [RPC]
   public void NetworkPositionAndSide(string data)
   {
    // Expects the JSON produced by SendPositionAndSide. Newtonsoft writes enums as numbers by
    // default, so pNo and lastSide round-trip without casts.
    PositionAndSideData positionData = JsonConvert.DeserializeObject<PositionAndSideData>(data);
    MultiPlayerGameManager.RaiseOnNetworkPositionAndSide(CustomVector.GetVector(positionData.pos), positionData.lastSide, positionData.pNo);
   }

   [RPC]
   public void NetworkBomb(string bombData)
   {
    BombData data = JsonConvert.DeserializeObject<BombData>(bombData);
    MultiPlayerGameManager.RaiseOnNetworkBomb(CustomVector.GetVector(data.bombPosition), data.pNo, CustomVector.GetVector(data.playerPosition), data.lastSide);
   }

   [RPC]
   public void NetworkBrick(string brickData)
   {
    BrickData data = JsonConvert.DeserializeObject<BrickData>(brickData);
    MultiPlayerGameManager.RaiseOnNetworkBrick(CustomVector.GetVector(data.brickPosition), data.pNo, CustomVector.GetVector(data.playerPosition), data.lastSide);
   }

   [RPC]
   public void NetworkBrickBullet(string brickBulletData)
   {
    BrickBulletData data = JsonConvert.DeserializeObject<BrickBulletData>(brickBulletData);
    MultiPlayerGameManager.RaiseOnNetworkBrickBullet(CustomVector.GetVector(data.direction), data.pNo, CustomVector.GetVector(data.playerPosition), data.lastSide);
   }

   [RPC]
   public void NetworkBombBullet(string bombBulletData)
   {
    BombBulletData data = JsonConvert.DeserializeObject<BombBulletData>(bombBulletData);
    MultiPlayerGameManager.RaiseOnNetworkBombBullet(CustomVector.GetVector(data.direction), data.pNo, CustomVector.GetVector(data.playerPosition), data.lastSide);
   }

   [RPC]
   public void NetworkPlayerBullet(string playerBulletData)
   {
    PlayerBulletData data = JsonConvert.DeserializeObject<PlayerBulletData>(playerBulletData);
    MultiPlayerGameManager.RaiseOnNetworkPlayerBullet(CustomVector.GetVector(data.direction), data.pNo, CustomVector.GetVector(data.playerPosition), data.lastSide);
   }

   [RPC]
   public void NetworkLaserBullet(string laserBulletData)
   {
    LaserBulletData data = JsonConvert.DeserializeObject<LaserBulletData>(laserBulletData);
    MultiPlayerGameManager.RaiseOnNetworkLaserBullet(CustomVector.GetVector(data.direction), data.pNo, CustomVector.GetVector(data.playerPosition), data.lastSide);
    Debug.Log("SERIOUSLY?");
   }

   [RPC]
   public void OnSetViewIDS(int[] ids)
   {
    // Replaces the whole list with the host's ids, in the host's order.
    MultiPlayerGameManager.Instance.viewIDs = new List<int>(ids);
   }

   [RPC]
   public void GridConfirmation()
   {
    // Runs on the server once per client report. When the count equals the number of connections,
    // the server broadcasts the names, starts itself, and numbers the clients in
    // Network.connections order. For example, with 3 clients the third report triggers the start,
    // with the server as 0 and the clients as 1, 2 and 3.
    MultiPlayerGameManager.Instance.gridConfirmationCount++;
    int playerNo = 0;
    if (MultiPlayerGameManager.Instance.gridConfirmationCount == Network.connections.Length)
    {
     List<string> names = new List<string>();
     foreach (string playerName in MultiPlayerGameManager.Instance.playerNames)
     {
      names.Add(playerName);
     }
     // Names are sent with RPCMode.All before any start call, so every peer, the server included,
     // replaces its list before play begins.
     MultiPlayerGameManager.Instance.nView.RPC("SetPlayerNames", RPCMode.All, Json.Serialize(names));
     // The server calls its own handler directly and takes number 0; each later playerNo++ gives
     // the next client 1, 2 and so on.
     OnStartGame(playerNo++);
     List<NetworkPlayer> players = new List<NetworkPlayer>(Network.connections);
     foreach (NetworkPlayer player in players)
     {
      // Sent to one player at a time, so each client learns only its own number.
      MultiPlayerGameManager.Instance.nView.RPC("OnStartGame", player, playerNo++);
     }
    }
   }

   [RPC]
   public void SetPlayerNames(string nameData)
   {
    // MiniJSON returns a List<object>; each entry is turned back into a string, in the order the
    // server sent them.
    List<object> names = Json.Deserialize(nameData) as List<object>;
    MultiPlayerGameManager.Instance.playerNames = new List<string>();
    foreach (object playerName in names)
    {
     MultiPlayerGameManager.Instance.playerNames.Add(playerName.ToString());
    }
   }

   [RPC]
   public void NetworkChat(string message)
   {
   }

   [RPC]
   public void OnGrid(string data)
   {
   }

   [RPC]
   public void OnSeed(int seed, int rows, int columns, int levelIndex)
   {
    // GridGenerator.Instance is only checked here, not created; the code relies on activating
    // gamePlay to make it available before GenerateLevel.
    if (!GridGenerator.Instance)
    {
     GameManager.Instance.gamePlay.SetActive(true);
    }
    GridGenerator.Instance.GenerateLevel(seed, rows, columns, levelIndex);
   }

   [RPC]
   public void OnStartGame(int playerNo)
   {
    MultiPlayerGameManager.RaiseOnNetwrokStartGame(playerNo);
   }

   [RPC]
   public void NetworkInputSide(int side)
   {
    MultiPlayerGameManager.RaiseOnNetworkInputSide((MovementSide)side);
   }

   [RPC]
   public void NetworkPosition(Vector3 pos)
   {
    MultiPlayerGameManager.RaiseOnNetworkPosition(pos);
   }

   [RPC]
   public void OnNetworkBomberManKilled(Vector3 pos, int pNo, int killerNo)
   {
    MultiPlayerGameManager.RaiseOnNetworkManKilled(pos, (PlayerNo)pNo, (PlayerNo)killerNo);
   }

   [RPC]
   public void OnNameReceived(string pId, string bManPlayerData)
   {
    MultiPlayerGameManager.RaiseOnNetworkNameBManReceived(pId, JsonConvert.DeserializeObject<BManNetworkPlayer>(bManPlayerData));
   }

   [RPC]
   public void OnNameUpdateReceived(string pId, string bManPlayerData)
   {
    MultiPlayerGameManager.RaiseOnNetworkNameUpdateBManReceived(pId, JsonConvert.DeserializeObject<BManNetworkPlayer>(bManPlayerData));
   }

   [RPC]
   public void OnAllNetworkConnectNames(string data)
   {
    // The whole dictionary of players arrives in one JSON string and is decoded before the event
    // is raised.
    MultiPlayerGameManager.RaiseOnNetworkAllBManPlayerReceived(JsonConvert.DeserializeObject<Dictionary<string, BManNetworkPlayer>>(data));
   }

   [RPC]
   public void OnRespwanNetworkPlayer(int pNo, Vector3 pos)
   {
    MultiPlayerGameManager.RaiseOnNetworkRespawnPlayer((PlayerNo)pNo, pos);
   }

   [RPC]
   public void MixCharacterPower(int pNo, int characterIndex, float powerTime, float powerStrength)
   {
    MultiPlayerGameManager.RaiseOnMixCharacterPower((PlayerNo)pNo, characterIndex, powerTime, powerStrength);
   }

   [RPC]
   public void UniversalBombBlast()
   {
    MultiPlayerGameManager.RaiseOnNetworkUniversalBombBlast();
   }

   [RPC]
   public void DropCrown(Vector3 crownPos, int playerNo)
   {
    MultiPlayerGameManager.RaiseOnNetworkCrownDrop(crownPos, (PlayerNo)playerNo);
   }
}
