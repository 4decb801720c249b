/*
 * Serializable message with a direction, player position, last movement side and player number.
 */
using UnityEngine;

[System.Serializable]
public struct BombBulletData
{
    // Properties
    public CustomVector direction;
    public CustomVector playerPosition;
    public MovementSide lastSide;
    public PlayerNo pNo;
}
