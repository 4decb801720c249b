/// <summary>
/// Card categories; NONE is 0, so default(CardType) is NONE.
/// </summary>
public enum CardType
{
    NONE,
    RARE,
    COMMON,
    PRIVATE,
    COMMANDO,
    MERCENARY,
    ELITE
}
