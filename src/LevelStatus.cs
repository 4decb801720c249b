/// <summary>
/// Level outcome state; RUNNING is 0, so an unset status reads as running.
/// </summary>
public enum LevelStatus
{
    RUNNING,
    SUCCESS,
    FAILED
}
