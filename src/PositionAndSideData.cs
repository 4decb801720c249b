/*
 * Serializable movement message: position, last movement side and player number.
 */
using UnityEngine;

[System.Serializable]
public struct PositionAndSideData
{
    // Properties
    public CustomVector pos;
    public MovementSide lastSide;
    public PlayerNo pNo;
}
