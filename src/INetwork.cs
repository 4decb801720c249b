/*
 * Internal networking contract built on Photon types. It covers game start timing, grid seed and
 * grid confirmation, starting, respawning and removing players, syncing movement, placed bombs and
 * bricks, fired bullets, kills, and power effects addressed by player number. Because the
 * interface is internal, only code in its own assembly can see it.
 */
using UnityEngine;
using System.Collections.Generic;
internal interface INetwork
{
    // Methods
    void SendGameStartTime(int seconds, PhotonPlayer player = null);

    // Power Methods

    void SendShieldDeactivation(PlayerNo pNo);
    void SendInvisiblePower(PlayerNo pNo);
    void SendActiveShield(PlayerNo pNo);
    /// <summary>
    /// Timed powers carry a duration and a strength, the same pair held in SpecialPowerConfigs and
    /// passed to IPower.Activate.
    /// </summary>
    void SendSlowMotionPower(PlayerNo pNo, float powerTime, float powerStrength);

    void SendMixCharacterPower(PlayerNo pNo, int characterIndex, 
        float powerTime, float powerStrength);

    void SendReverseControlPower(PlayerNo pNo);

    void SetViewIDS(List<int> ids);
    // Networking Function
    void SendRemoveDisconnectedPlayer(PlayerNo no);
    void SendPowerUpdate(Power power, PlayerNo playerNo);
    void SendPositionAndSide(Vector3 pos, MovementSide side, PlayerNo playerNo);
    void SendGridConfirmationToTheServer();
    void StartNetworkGame(PlayerNo playerNo, PhotonPlayer player);
    void SendSeed(int seed, int rows, int columns, int levelIndex);
    /// <summary>
    /// Bombs and bricks send a target position, while the four bullet calls below send a direction
    /// instead; every one of these calls also sends the sender's position and last side, matching
    /// the Data message structs.
    /// </summary>
    void SendBomb(Vector3 pos, PlayerNo pNo, Vector3 pPos, MovementSide lastSide);
    void SendBrick(Vector3 pos, PlayerNo pNo, Vector3 pPos, MovementSide lastSide);
    void SendBrickBullet(Vector3 dir, PlayerNo pNo, Vector3 pPos, MovementSide side);
    void SendBombBullet(Vector3 dir, PlayerNo pNo, Vector3 pPos, MovementSide side);
    void SendPlayerBullet(Vector3 dir, PlayerNo pNo, Vector3 pPos, MovementSide side);
    void SendLaserBullet(Vector3 dir, PlayerNo pNo, Vector3 pPos, MovementSide side);
    void SendBomberManKilled(Vector3 pos, PlayerNo pNo, PlayerNo killerNo);
    void SendSideInput(MovementSide side);
    void SendPosition(Vector3 pos);
    void RespawnNetworkPlayer(PlayerNo pNo, Vector3 pos);

    void SendUniversalBombBlast();
    void SendDropCrown(Vector3 crownPos, PlayerNo playerNo);
}
