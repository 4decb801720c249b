/*
 * Gives the bomber a laser with a 2.5 reload and brick strength 3 for a fixed 10 seconds;
 * disposing clears the laser flag only.
 */
using UnityEngine;

public class Laser : PowerMan
{
    public override void Initialize()
    {
        base.Initialize();
    }

    public override void Activate(float powerTime, float powerStrength)
    {
        Debug.Log(powerTime);
        // Whatever duration is passed, it becomes 10.
        powerTime = 10;
        base.Activate(powerTime, powerStrength);
        BomberMan.isLaser = true;
        BomberMan.reloadTime = 2.5f;
        BomberMan.brickStrength = 3;
    }

    public override void Dispose()
    {
        BomberMan.isLaser = false;
        Debug.Log("DISPOSED");
        base.Dispose();
    }
}
