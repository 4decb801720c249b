/*
 * Enables the universal-bomb flag and, for the local bomber, shows its GUI element; the element is
 * hidden again when the component is destroyed.
 */
using UnityEngine;
public class UniversalBomb : PowerMan
{
    public override void Initialize()
    {
        base.Initialize();
    }

    public override void Activate(float powerTime, float powerStrength)
    {
        base.Activate(powerTime, powerStrength);
        if (BomberMan.isMine)
        {
            GUIManager.Instance.universalBomb.SetActive(true);
        }
        BomberMan.isUniversalBomb = true;
    }

    public void OnDestroy()
    {
        // Skips the GUI update when no bomber was ever assigned to this component.
        if (BomberMan != null)
            if (BomberMan.isMine)
            {
                GUIManager.Instance.universalBomb.SetActive(false);
            }
    }

    public override void Dispose()
    {
        BomberMan.isUniversalBomb = false;
        base.Dispose();
    }
}
