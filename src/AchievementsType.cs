/// <summary>
/// Achievement categories: mostly power pickups, plus totals for games played and kills, with NONE
/// last.
/// </summary>
public enum AchievementsType
{
    BRICKS,
    EXTRA_BOMB,
    POWER_SIZE,
    SPEED_UP,
    SHIELD,
    INVISIBLE,
    WALL_XRAY,
    REVERSE_CONTROL,
    BOMB_CONTROL,
    WAll_THROUGH,
    TOTAL_GAMES_PLAYED,
    TOTAL_MANS_KILLED,
    NONE
}
