/// <summary>
/// Purchase products: soul, coin and chest tiers, plus SKIP_LEVEL; NONE is 0.
/// </summary>
public enum IAPProduct
{
    NONE,
    SOULS_1,
    SOULS_2,
    SOULS_3,
    SOULS_4,
    SOULS_5,
    SOULS_6,
    COIN_1,
    COIN_2,
    COIN_3,
    CHEST_1,
    CHEST_2,
    CHEST_3,
    SKIP_LEVEL,
}
