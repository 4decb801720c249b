/// <summary>
/// Four rarity tiers, from Easy at 0 up to Jackpot at 3.
/// </summary>
public enum RarityLevel
{
    Easy, Medium, Hard, Jackpot
}
