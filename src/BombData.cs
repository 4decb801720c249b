/*
 * Serializable message pairing a bomb position with a player's position, last movement side and
 * number.
 */
using UnityEngine;

[System.Serializable]
public struct BombData
{
    // Properties
    public CustomVector bombPosition;
    public CustomVector playerPosition;
    public MovementSide lastSide;
    public PlayerNo pNo;
}
