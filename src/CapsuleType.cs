/// <summary>
/// Capsule kinds; NONE is 0, so an unset CapsuleType field reads NONE.
/// </summary>
public enum CapsuleType
{
    NONE,
    FREE_CAPSULE,
    MISSION_CAPSULE,
    LEVEL_CAPSULE_1,
    LEVEL_CAPSULE_2,
    LEVEL_CAPSULE_3,
    LEVEL_CAPSULE_4,
    SOCIAL_CAPSULE,
}
