/*
 * Maps each ZoneType to two integer lists of soul amounts, one for revives after death and one for
 * revives after time runs out.
 */
using System.Collections.Generic;

public class ReviveData
{
    private Dictionary<ZoneType, ReviveTemplate> _allZoneReviveData;

    public Dictionary<ZoneType, ReviveTemplate> AllZoneReviveData { get => _allZoneReviveData; set => _allZoneReviveData = value; }
}

public class ReviveTemplate
{
    private List<int> _soulForDeathRevive;
    private List<int> _soulForTimeOverRevive;

    public List<int> SoulForDeathRevive { get => _soulForDeathRevive; set => _soulForDeathRevive = value; }
    public List<int> SoulForTimeOverRevive { get => _soulForTimeOverRevive; set => _soulForTimeOverRevive = value; }
}
