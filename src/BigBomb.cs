/*
 * Enables big-bomb mode on the owning bomber and records its strength; disposing switches the mode
 * off again.
 */
using UnityEngine;

public class BigBomb : PowerMan
{
    public override void Initialize()
    {
        base.Initialize();
    }

    public override void Activate(float powerTime, float powerStrength)
    {
        base.Activate(powerTime, powerStrength);
        BomberMan.isBigBomb = true;
        // The cast truncates, so a strength of 2.9 is stored as 2.
        BomberMan.bigBombStrength = (int)powerStrength;
    }

    public override void Dispose()
    {
        BomberMan.isBigBomb = false;
        base.Dispose();
    }
}
