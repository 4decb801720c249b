/*
 * Asks the bomber to start its reversed-controls effect on activation; disposal does nothing
 * beyond the base class.
 */
using UnityEngine;

public class ReverseSpecial : PowerMan {

    public override void Initialize()
    {
        base.Initialize();
    }

    public override void Activate(float powerTime, float powerStrength)
    {
        base.Activate(powerTime, powerStrength);
        BomberMan.ActivateReverseControlEffect();
    }

    public override void Dispose()
    {
        base.Dispose();
    }
}
