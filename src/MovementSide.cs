/// <summary>
/// Four directions plus NONE; NONE is 0, so it is the default value.
/// </summary>
public enum MovementSide
{
    NONE, LEFT, RIGTH, UP, DOWN
}
