/*
 * Upgrade tables: for each character, a list of NewUpgrade steps, plus integer lists keyed by
 * CardType and text keyed by character. PlayerProgress.GetDefaultPlayerProgress reads element 0 of
 * a character's list as that character's starting levels. Each NewUpgrade starts every stat at -1,
 * so a stat the data never sets can be told apart from an explicit 0.
 */
using System.Collections.Generic; 


public class PlayerUpgradeData
{
    /// <summary>
    /// Each list's first element supplies starting levels. A key whose list is empty makes the
    /// default builder throw.
    /// </summary>
    private Dictionary<PlayerType, List<NewUpgrade>> _playerNewUpgrades;
    private Dictionary<CardType, List<int>> _playerNewUpgradesCards;
    private Dictionary<CardType, List<int>> _playerNewUpgradesCoins;

    private Dictionary<PlayerType, string> _playerInfos;
    private Dictionary<PlayerType, string> _playerNames;

    public Dictionary<PlayerType, List<NewUpgrade>> PlayerNewUpgrades { get => _playerNewUpgrades; set => _playerNewUpgrades = value; }
    public Dictionary<CardType, List<int>> PlayerNewUpgradesCards { get => _playerNewUpgradesCards; set => _playerNewUpgradesCards = value; }
    public Dictionary<CardType, List<int>> PlayerNewUpgradesCoins { get => _playerNewUpgradesCoins; set => _playerNewUpgradesCoins = value; }
    public Dictionary<PlayerType, string> PlayerInfos { get => _playerInfos; set => _playerInfos = value; }
    public Dictionary<PlayerType, string> PlayerNames { get => _playerNames; set => _playerNames = value; }
}

public class NewUpgrade
{
    private int _upgradeId;
    /// <summary>
    /// -1 marks a stat as not set. The default builder clamps it to 0.
    /// </summary>
    private int _speed = -1;
    private int _bombs = -1;
    private int _flame = -1;
    private int _xPowerTime = -1;
    private float _xPowerStrength = -1f;
    /// <summary>
    /// Sets only the id; every stat stays -1 until assigned.
    /// </summary>
    public NewUpgrade(int id)
    {
        UpgradeId = id;
    }
    public int UpgradeId { get => _upgradeId; set => _upgradeId = value; }
    public int Speed { get => _speed; set => _speed = value; }
    public int Bombs { get => _bombs; set => _bombs = value; }
    public int Flame { get => _flame; set => _flame = value; }
    public int XPowerTime { get => _xPowerTime; set => _xPowerTime = value; }
    public float XPowerStrength { get => _xPowerStrength; set => _xPowerStrength = value; }
}
