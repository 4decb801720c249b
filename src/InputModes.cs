/// <summary>
/// Selectable control schemes; STANDALONE is 0, so it is the default.
/// </summary>
public enum InputModes
{
    STANDALONE,
    ARROWLEFT,
    ARROWRIGTH,
    SWIPE,
    AREA,
    JOYSTICK
}
