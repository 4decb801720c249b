/*
 * Gives the bomber a boosted speed clamped to its allowed range, and flags it as active until
 * disposed.
 */
using UnityEngine;

public class SuperSpeed : PowerMan
{
    public override void Initialize()
    {
        base.Initialize();
    }
    public override void Activate(float powerTime, float powerStrength)
    {
        base.Activate(powerTime, powerStrength);
        // Example: speed 4, strength 2 and increase 1.5 give 7; a maximum of 6 clamps it to 6.
        BomberMan.superMovementSpeed = BomberMan.movementSpeed + (powerStrength* BomberMan.speedIncrease);
        BomberMan.superMovementSpeed = Mathf.Clamp(BomberMan.superMovementSpeed, BomberMan.minMovementSpeed, BomberMan.maxMovementSpeed);
        BomberMan.isMaxSpeed = true;
    }

    public override void Dispose()
    {
        BomberMan.isMaxSpeed = false;
        base.Dispose();
    }
}
