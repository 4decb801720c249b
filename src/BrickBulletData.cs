/*
 * Serializable message with player position, last movement side and player number, laid out like
 * the other bullet messages.
 */
using UnityEngine;

[System.Serializable]
public struct BrickBulletData
{
    // Properties
    public CustomVector direction;  // Direction bricks should be aligned
    public CustomVector playerPosition;
    public MovementSide lastSide;
    public PlayerNo pNo;
}
