/*
 * Sets a slow-motion flag and, depending on who owns the bomber, passes the slowdown on to other
 * players.
 */
using UnityEngine;

public class SlawMotion : PowerMan
{
    public override void Initialize()
    {
        base.Initialize();
    }

    public override void Activate(float powerTime, float powerStrength)
    {
        base.Activate(powerTime, powerStrength);
        BomberMan.isSlawMotion = true;
      
        // A local bomber sends the slowdown over the network in online mode and raises the local
        // event otherwise. An AI bomber raises the event directly, and any other bomber only sets
        // the flag.
        if (BomberMan.isMine)
        {
            if(GameManager.Instance.gameMode == GameMode.ONLINE)
                MultiPlayerGameManager.Instance.SendSlowMotionPower(BomberMan.playerNo, powerTime, powerStrength);
            else
                MultiPlayerGameManager.RaiseOnSlowMotion(BomberMan.playerNo, powerTime, powerStrength);
        }
        else if (BomberMan.isAIMan)
        {
            MultiPlayerGameManager.RaiseOnSlowMotion(BomberMan.playerNo, powerTime, powerStrength);
        }
    }

    public override void Dispose()
    {
        BomberMan.isSlawMotion = false;
        base.Dispose();
    }
}
