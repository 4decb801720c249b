/*
 * Enables the bomber's shield with a whole-number strength for the power's duration; disposing
 * clears only the flag, not the strength.
 */
using UnityEngine;

public class ShieldPower : PowerMan {

    public override void Initialize()
    {
        base.Initialize();
    }

    public override void Activate(float powerTime, float powerStrength)
    {
        base.Activate(powerTime, powerStrength);
        BomberMan.isShield = true;
        BomberMan.shieldStrength = (int)powerStrength;
    }

    public override void Dispose()
    {
        BomberMan.isShield = false;
        base.Dispose();
    }
}
