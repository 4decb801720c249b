/*
 * Attaches an ice effect to BomberMan, like FireMan but built from mixPowers[4] and named
 * "IceMan". Before its particles start, an XPowerValueAttachment on the child records the
 * strength. Dispose finds the child by that name and destroys it.
 */
using UnityEngine;

public class IceMan : PowerMan
{
    public override void Initialize()
    {
        base.Initialize();
    }
    public override void Activate(float powerTime, float powerStrength)
    {
        base.Activate(powerTime, powerStrength);

        // The child is built only when the flag is still false, so no second child is added while
        // the power is active.
        if (BomberMan.isIceMan == false )
        {
            GameObject gObj = Instantiate(GameManager.Instance.mixPowers[4]);
            gObj.name = "IceMan";
            gObj.transform.parent = BomberMan.specialPowers;
            gObj.transform.localPosition = Vector3.zero;
            gObj.transform.localScale = Vector3.one;

            XPowerValueAttachment xValueAttachment = gObj.AddComponent<XPowerValueAttachment>();
            // The strength is stored on the child before BlastParticles is attached.
            xValueAttachment.value = powerStrength;

            gObj.AddComponent<BlastParticles>().InitializeFireMan(BomberMan);
        }

        BomberMan.isIceMan = true;
    }

    public override void Dispose()
    {
        BomberMan.isIceMan = false;
        Destroy(BomberMan.specialPowers.FindChild("IceMan").gameObject);

        base.Dispose();
    }
}
