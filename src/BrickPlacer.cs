/*
 * For a fixed 15 seconds turns on brick placing and lets the bomber move through walls; disposing
 * resets both flags together.
 */
using UnityEngine;

public class BrickPlacer : PowerMan
{
    public override void Initialize()
    {
        base.Initialize();
    }

    public override void Activate(float powerTime, float powerStrength)
    {
        // The duration is forced to 15 regardless of the argument.
        powerTime = 15;
        base.Activate(powerTime, powerStrength);
        BomberMan.isBrickPlacer = true;
        BomberMan.canMoveWallThrough = true;
    }

    public override void Dispose()
    {
        BomberMan.isBrickPlacer = false;
        BomberMan.canMoveWallThrough = false;
        base.Dispose();
    }
}
