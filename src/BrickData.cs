/*
 * Serializable message pairing a brick position with a player's position, last movement side and
 * number.
 */
using UnityEngine;

[System.Serializable]
public struct BrickData
{
    // Properties
    public CustomVector brickPosition;
    public CustomVector playerPosition;
    public MovementSide lastSide;
    public PlayerNo pNo;
}
