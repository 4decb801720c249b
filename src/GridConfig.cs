/*
 * The arena of one level: its size, the share of free cells that get bricks, the share of bricks
 * that hide a pick-up, and the pick-ups to hide (kept in LastFailedLevel through JsonConvert).
 */
using System;
using System.Collections.Generic;

[Serializable]
public class GridConfig
{
    public int rows;
    public int columns;
    public List<Power> multiplePowers;
    public List<Power> specialPowers;
    public int powerUpsPercentages;
    public int dynamicWallPercentages;
}
