/*
 * A pick-up that the tutorial level hides at a given cell of its grid.
 */
using System;

[Serializable]
public class TrainingPowerConfig
{
    public Power power;
    public int row;
    public int column;
}
