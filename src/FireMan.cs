/*
 * Attaches a fire-effect child under the bomber's special-powers transform and sets the fire flag;
 * disposal removes that child by name.
 */
using UnityEngine;

public class FireMan : PowerMan
{
    public override void Initialize()
    {
        base.Initialize();
    }
    public override void Activate(float powerTime, float powerStrength)
    {
        base.Activate(powerTime, powerStrength);

        // Reactivating while already active skips creating a second child, so only one "FireMan"
        // object exists.
        if (BomberMan.isFireMan == false )
        {
            GameObject gObj = Instantiate(GameManager.Instance.mixPowers[3]);
            gObj.name = "FireMan";
            gObj.transform.parent = BomberMan.specialPowers;
            gObj.transform.localPosition = Vector3.zero;
            gObj.transform.localScale = Vector3.one;
            gObj.AddComponent<BlastParticles>().InitializeFireMan(BomberMan);
        }
        BomberMan.isFireMan = true;
    }
    public override void Dispose()
    {
        BomberMan.isFireMan = false;
        // The lookup depends on the name set at creation matching exactly.
        Destroy(BomberMan.specialPowers.FindChild("FireMan").gameObject);

        base.Dispose();
    }
}
