/*
 * Raises the bomber's bomb count by the truncated strength and lowers it by the same stored amount
 * on disposal.
 */
using UnityEngine;

public class UnlimitedBombs : PowerMan
{
    public int bombStrength;

    public override void Initialize()
    {
        base.Initialize();
    }

    public override void Activate(float powerTime, float powerStrength)
    {
        base.Activate(powerTime, powerStrength);
        bombStrength = (int)powerStrength;
        // Example: 1 bomb plus strength 4 gives 5, and Dispose returns the count to 1.
        BomberMan.noOfBomb += bombStrength;
        BomberMan.isMaxBomb = true;
    }

    public override void Dispose()
    {
        BomberMan.noOfBomb -= bombStrength;
        BomberMan.isMaxBomb = false;
        base.Dispose();
    }
}
