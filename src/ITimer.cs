/// <summary>
/// Timer started with a duration that can be stopped, exposing RemainingTime as read-only.
/// </summary>
public interface ITimer
{
    // Properties 
    float RemainingTime
    {
        get;
    }

    // Methods
    void Start(float time);

    void Stop();
}
