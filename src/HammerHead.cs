/*
 * While active, breaks a one-hit brick in the cell the bomber is facing, at most once per drilling
 * interval. Each frame Update checks the interval and asks the bomber for its next cell along its
 * last movement side. If the grid reports a destructible wall there, Update scans the generated
 * walls for one at that exact position with health 1, then destroys it and plays the break sound.
 */
using UnityEngine;

public class HammerHead : PowerMan
{
    /// <summary>
    /// The time of the last break; it starts at Initialize time, so the first break cannot come
    /// before one interval has passed.
    /// </summary>
    internal float lastBreakTime;
    /// <summary>
    /// Seconds between breaks; Activate replaces the default with powerStrength, so a strength of
    /// 0.3 allows a break every 0.3 seconds.
    /// </summary>
    internal float drilingTime = 0.5f;
    public override void Initialize()
    {
        base.Initialize();
        lastBreakTime = Time.time;
    }

    public override void Activate(float powerTime, float powerStrength)
    {
        base.Activate(powerTime, powerStrength);

        drilingTime = powerStrength;
        BomberMan.isHammerHead = true;
    }

    public override void Update()
    {
        base.Update();

        // Strictly greater: with an interval of 0.5 and the last break at 10.0, the next break can
        // happen only once Time.time exceeds 10.5.
        if ( Time.time - lastBreakTime > drilingTime )
        {
            Vector3 dir = BomberMan.GetDirectionBasedOnMovementSide(BomberMan.lastSide);
            Vector3 nextMovingCell = BomberMan.GetNextMovingCell(BomberMan.lastSide);

            if (GridGenerator.Instance.IsDynamicWallCell(nextMovingCell))
            {
                Debug.Log("Brick Found : ");

                // Horizontal movement compares x offsets and vertical movement compares y; with
                // any other side neither branch runs.
                if (BomberMan.lastSide == MovementSide.RIGTH || BomberMan.lastSide == MovementSide.LEFT)
                {
                    // Acts only when the next cell's x is within 9 units of this object's local x.
                    if (Mathf.Abs(nextMovingCell.x - transform.localPosition.x) <= 9)
                    {
                        for (int i = 0; i < GridGenerator.Instance.generatedDynamicWalls.Count; i++)
                        {
                            // Walls with more than one health are left alone, and lastBreakTime
                            // moves only when a brick is actually destroyed, so a scan that finds
                            // nothing tries again on the next frame.
                            if (GridGenerator.Instance.generatedDynamicWalls[i].transform.localPosition == nextMovingCell && GridGenerator.Instance.generatedDynamicWalls[i].wallHealth == 1)
                            {
                                GridGenerator.Instance.generatedDynamicWalls[i].DestroyBrick(BomberMan.isMine);
                                lastBreakTime = Time.time;
                                SoundManager.Instance.PlayWallBreak();
                            }
                        }
                    }
                }
                else if (BomberMan.lastSide == MovementSide.UP || BomberMan.lastSide == MovementSide.DOWN)
                {
                    // The same distance gate as the horizontal case, applied to y.
                    if (Mathf.Abs(nextMovingCell.y - transform.localPosition.y) <= 9)
                    {
                        for (int i = 0; i < GridGenerator.Instance.generatedDynamicWalls.Count; i++)
                        {
                            if (GridGenerator.Instance.generatedDynamicWalls[i].transform.localPosition == nextMovingCell && GridGenerator.Instance.generatedDynamicWalls[i].wallHealth == 1)
                            {
                                GridGenerator.Instance.generatedDynamicWalls[i].DestroyBrick(BomberMan.isMine);
                                lastBreakTime = Time.time;
                                SoundManager.Instance.PlayWallBreak();
                            }
                        }
                    }
                }
            }

        }
    }

    public override void Dispose()
    {
        BomberMan.isHammerHead = false;
        base.Dispose();
    }
}
