/*
 * Enables bomb-belt mode on the owning bomber with a whole-number strength; disposing clears only
 * the flag.
 */
using UnityEngine;

public class BombBelt : PowerMan {
    public override void Initialize()
    {
        base.Initialize();
    }

    public override void Activate(float powerTime, float powerStrength)
    {
        base.Activate(powerTime, powerStrength);
        BomberMan.isBombBelt = true;
        // Truncated cast: 3.7 becomes 3.
        BomberMan.bombBeltStrength = (int)powerStrength;
    }

    public override void Dispose()
    {
        BomberMan.isBombBelt = false;
        base.Dispose();
    }
}
