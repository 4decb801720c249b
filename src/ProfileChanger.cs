/// <summary>
/// Starting-stat choices for bombs, flames and speed, with NONE last.
/// </summary>
public enum ProfileChanger
{
    INITIAL_BOMBS, INITIAL_FLAMES, INITIAL_SPEED, NONE
}
