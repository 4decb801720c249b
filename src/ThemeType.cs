// One theme per zone; THEME_1 is 0, so (ThemeType)zoneID is that zone's theme.
public enum ThemeType
{
    THEME_1,
    THEME_2,
    THEME_3,
    THEME_4,
    THEME_5,
    THEME_6,
    THEME_7,
    THEME_8,
    THEME_9,
    THEME_10,
    THEME_11,
    THEME_12,
    THEME_13,
    THEME_14,
    THEME_15
}
