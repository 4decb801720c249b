/// <summary>
/// Multiplayer rule sets; DEATH_MODE is 0, so it is the default.
/// </summary>
public enum MultiplayerGameMode
{
    DEATH_MODE,
    RESPAWN_MODE,
    TEAM
}
