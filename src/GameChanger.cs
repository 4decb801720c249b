/// <summary>
/// Game changer kinds; NONE is last, so an unset field defaults to SHIELD rather than NONE.
/// </summary>
public enum GameChanger
{
    SHIELD,
    DOUBLE_SHIELD,
    BINOCULAR,
    SUPER_BINOCULAR,
    ANTI_GRAVITY,
    INVISIBILITY,
    SUPER_INVISIBILITY,
    NONE
}
