/*
 * Maps each SlotType to one template holding a title, four integer percentages named after rarity
 * tiers, and two soul amounts for the first spin and a respin. These are plain data holders with
 * no logic; the values are kept exactly as assigned.
 */
using System.Collections.Generic; 

public class RandomHeroData
{
    /// <summary>
    /// Holds one template per SlotType. It stays null until assigned.
    /// </summary>
    private Dictionary<SlotType, RandomHeroTemplate> _allSlotData;
    public Dictionary<SlotType, RandomHeroTemplate> AllSlotData { get => _allSlotData; set => _allSlotData = value; }
}

public class RandomHeroTemplate
{
    private string _title;
    private int _commonPercentage;
    private int _rarePercentage;
    private int _epicPercentage;
    private int _legendaryPercentage;
    private int _firstSpinSoul;
    private int _respinSoul;

    public string Title { get => _title; set => _title = value; }
    public int CommonPercentage { get => _commonPercentage; set => _commonPercentage = value; }
    public int RarePercentage { get => _rarePercentage; set => _rarePercentage = value; }
    public int EpicPercentage { get => _epicPercentage; set => _epicPercentage = value; }
    public int LegendaryPercentage { get => _legendaryPercentage; set => _legendaryPercentage = value; }
    public int FirstSpinSoul { get => _firstSpinSoul; set => _firstSpinSoul = value; }
    public int RespinSoul { get => _respinSoul; set => _respinSoul = value; }
}
