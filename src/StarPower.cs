/*
 * Grants star power: a local bomber raises the wall x-ray event with the strength, the revive
 * trigger is stopped, and the star flag is set.
 */
using UnityEngine;

public class StarPower : PowerMan
{
    public override void Initialize()
    {
        base.Initialize();
    }
    public override void Activate(float powerTime, float powerStrength)
    {
        base.Activate(powerTime, powerStrength);
        // Only the local bomber's screen gets the x-ray.
        if (BomberMan.isMine)
        {
            GameManager.RaiseOnWallXRayPower(powerStrength);
        }

        BomberMan.StopReviveTrigger();
        BomberMan.isStarPower = true;
    }

    public override void Dispose()
    {
        BomberMan.isStarPower = false;
        base.Dispose();
    }
}
