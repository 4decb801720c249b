/// <summary>
/// Float constants for 0 and 1; each const is copied into every use.
/// </summary>
public static class GlobalConstant
{
    public const float ZERO = 0f;
    public const float ONE = 1f;
}
