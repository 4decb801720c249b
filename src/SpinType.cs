/// <summary>
/// Spin difficulty tiers; EASY is 0, so it is the default value.
/// </summary>
public enum SpinType
{
    EASY, MEDIUM, HARD
}
