/*
 * For a fixed 15 seconds attaches a power-stealer effect child under the bomber's special-powers
 * transform and sets the matching flag. Disposing clears the flag and destroys that child by name.
 */
using UnityEngine;

public class PowerStealer : PowerMan {

    public override void Initialize()
    {
        base.Initialize();
    }

    public override void Activate(float powerTime, float powerStrength)
    {
        powerTime = 15;
        base.Activate(powerTime, powerStrength);
        // Skips creating a duplicate child when the power is already running.
        if ( BomberMan.isPowerStealer == false )
        {
            GameObject gObj = Instantiate(GameManager.Instance.mixPowers[16]);
            gObj.name = "PowerStealer";
            gObj.transform.parent = BomberMan.specialPowers;
            gObj.transform.localPosition = Vector3.zero;
            gObj.transform.localScale = Vector3.one;
        }
        BomberMan.isPowerStealer = true;
    }

    public override void Dispose()
    {
        BomberMan.isPowerStealer = false;
        // Finds the child by the name given at creation.
        Destroy(BomberMan.specialPowers.FindChild("PowerStealer").gameObject);
        base.Dispose();
    }
}
