/*
 * Lets the bomber fire player-killing shots with a 1.5 reload for a fixed 15 seconds.
 */
using UnityEngine;


public class PlayerBullet : PowerMan {

    public override void Initialize()
    {
        base.Initialize();
    }

    public override void Activate(float powerTime, float powerStrength)
    {
        // The caller's duration is overwritten.
        powerTime = 15;
        base.Activate(powerTime, powerStrength);
        BomberMan.reloadTime = 1.5f;
        BomberMan.isPlayerBullet = true;
    }

    public override void Dispose()
    {
        BomberMan.isPlayerBullet = false;
        base.Dispose();
    }
}
