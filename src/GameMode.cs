/// <summary>
/// Offline or online play; OFFLINE is 0, so it is the default value.
/// </summary>
public enum GameMode
{
    OFFLINE,
    ONLINE
}
