/// <summary>
/// Three capsule states; LOCKED is 0, so an unset field reads LOCKED.
/// </summary>
public enum CapsuleStatus
{
    LOCKED,
    IN_PROGRESS,
    OPEN,
}
