/*
 * Lets the bomber fire brick-breaking shots with a one-second reload for a fixed 15 seconds;
 * disposing clears the flag.
 */
using UnityEngine;

public class BrickBullet : PowerMan
{
   
    public override void Initialize()
    {
        base.Initialize();
    }

    public override void Activate(float powerTime, float powerStrength)
    {
        // The caller's duration is replaced by 15.
        powerTime = 15;
        base.Activate(powerTime, powerStrength);
        BomberMan.reloadTime = 1.0f;
        BomberMan.isBrickBullet = true;
    }

    public override void Dispose()
    {
        BomberMan.isBrickBullet = false;
        base.Dispose();
    }
}
