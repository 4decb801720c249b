/// <summary>
/// Slot reward kinds with explicit values 0 to 6, so stored numbers stay fixed.
/// </summary>
public enum RewardType
{
    Coins = 0,
    Gems = 1,
    FreeSpin = 2,
    MiniGame2 = 3,
    MiniGame3 = 4,
    CoinMultiplier = 5,
    GemMultiplier = 6
}
