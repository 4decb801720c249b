/*
 * Enlarges the bomber's flame by the truncated strength and shrinks it by the same amount on
 * disposal.
 */
using UnityEngine;

public class SuperFlame : PowerMan
{
    /// <summary>
    /// Kept so Dispose subtracts exactly what Activate added: a flame of 2 with strength 3.6
    /// becomes 5, then returns to 2.
    /// </summary>
    public int flameStrength;

    public override void Initialize()
    {
        base.Initialize();
    }

    public override void Activate(float powerTime, float powerStrength)
    {
        base.Activate(powerTime, powerStrength);
        flameStrength = (int)powerStrength;
        BomberMan.flame_Size += flameStrength;
        BomberMan.isMaxFlameSize = true;
    }

    public override void Dispose()
    {
        BomberMan.flame_Size -= flameStrength;
        BomberMan.isMaxFlameSize = false;
        base.Dispose();
    }
}
