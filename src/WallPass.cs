/*
 * Lets a bomber move through walls while the power lasts. The wall x-ray event is raised only for
 * the locally owned bomber. Removing the power is delayed by a coroutine.
 */
using UnityEngine;
using System.Collections;

public class WallPass : PowerMan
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
            GameManager.RaiseOnWallXRayPower(powerStrength);
        }

        BomberMan.canMoveWallThrough = true;
        BomberMan.canMoveBombThrough = false;
    }

    public override void Dispose()
    {
        StartCoroutine(WaitForEmptyCell());
      
    }

    private IEnumerator WaitForEmptyCell()
    {
        // Checked once per frame. Wall passage is taken away, and base disposal runs, only after
        // the bomber's current cell is empty.
        while (!GridGenerator.Instance.IsEmptyCell(BomberMan.GetMyCell()))
        {
            yield return 0;
        }

        BomberMan.canMoveWallThrough = false;
        BomberMan.canMoveBombThrough = false;

        base.Dispose();
    }
}
