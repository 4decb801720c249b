/*
 * Gives the bomber bomb-firing shots with a 0.8 reload, together with the star flag, for a fixed
 * 15 seconds.
 */
using UnityEngine;

public class BombBullet : PowerMan
{

    public override void Initialize()
    {
        base.Initialize();
    }

    public override void Activate(float powerTime, float powerStrength)
    {
        // The incoming duration is overwritten, so every activation lasts 15 whatever the caller
        // passed.
        powerTime = 15;
        base.Activate(powerTime, powerStrength);
        BomberMan.reloadTime = 0.8f;
        BomberMan.isBombBullet = true;
        BomberMan.isStarPower = true;
    }

    public override void Dispose()
    {
        BomberMan.isBombBullet = false;
        BomberMan.isStarPower = false;
        base.Dispose();
    }
}
