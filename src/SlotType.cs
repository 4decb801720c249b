/// <summary>
/// Three slot kinds pinned to the values 0, 1 and 2.
/// </summary>
public enum SlotType
{
    SLOT_1 = 0,
    SLOT_2 = 1,
    SLOT_3 = 2,
}
