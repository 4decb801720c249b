/*
 * Raises a black-out flag on the bomber and, when that bomber is not locally controlled, shows the
 * black-out panel on this screen; disposal or a declared result hides the panel again.
 */
using UnityEngine;

public class BlackOut : PowerMan
{
    public override void Initialize()
    {
        base.Initialize();
    }

    public override void Activate(float powerTime, float powerStrength)
    {
        base.Activate(powerTime, powerStrength);
        BomberMan.isBlackOut = true;

        if (BomberMan.isMine == false)
            GUIManager.Instance.panelBlackOut.SetActive(true);
    }

    public void OnDestroy()
    {
        // Outside a declared result, destroying the component does nothing to the panel.
        if (GameManager.Instance.isResultDeclared)
            GUIManager.Instance.panelBlackOut.SetActive(false);
    }

    public override void Dispose()
    {
        GUIManager.Instance.panelBlackOut.SetActive(false);
        BomberMan.isBlackOut = false;
        base.Dispose();
    }
}
