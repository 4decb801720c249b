/// <summary>
/// Fourteen player slots stored as 0 to 13, followed by WALLKILLER at 14.
/// </summary>
public enum PlayerNo
{
    PLAYER1,
    PALYER2,
    PLAYER3,
    PLAYER4,
    PLAYER5,
    PLAYER6,
    PLAYER7,
    PLAYER8,
    PLAYER9,
    PLAYER10,
    PLAYER11,
    PLAYER12,
    PLAYER13,
    PLAYER14,
    WALLKILLER
}
