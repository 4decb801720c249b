// Kind of ad that is loaded or was watched; NONE is 0, so it is the default.
public enum AdType
{
    NONE,
    REWARDED_VIDEO,
    NON_SKIPPABLE_VIDEO,
    SKIPPABLE_VIDEO
}
