/*
 * Serializable player-bullet message: direction, player position, last movement side and player
 * number.
 */
using UnityEngine;

[System.Serializable]
public struct PlayerBulletData
{
    // Properties
    public CustomVector direction;
    public CustomVector playerPosition;
    public MovementSide lastSide;
    public PlayerNo pNo;
}
