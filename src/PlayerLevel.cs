/// <summary>
/// Fifteen player levels, stored as 0 for LEVEL_1 through 14 for LEVEL_15.
/// </summary>
public enum PlayerLevel
{
    LEVEL_1,
    LEVEL_2,
    LEVEL_3,
    LEVEL_4,
    LEVEL_5,
    LEVEL_6,
    LEVEL_7,
    LEVEL_8,
    LEVEL_9,
    LEVEL_10,
    LEVEL_11,
    LEVEL_12,
    LEVEL_13,
    LEVEL_14,
    LEVEL_15
}
