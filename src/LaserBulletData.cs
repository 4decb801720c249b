/*
 * Serializable laser message: direction, player position, last movement side and player number.
 */
using UnityEngine;

[System.Serializable]
public struct LaserBulletData
{
    // Properties
    public CustomVector direction;
    public CustomVector playerPosition;
    public MovementSide lastSide;
    public PlayerNo pNo;
}
