/*
 * Holds one player's saved progress: currencies, level, a record per character, and chest and
 * capsule state. GetDefaultPlayerProgress builds a fresh profile, can randomize the first unlocks,
 * then seeds each character's upgrade levels from the first entry of GlobalConfig's upgrade table.
 * MergePlayerProgress copies one profile's values into another in place. Every per-character query
 * scans the XMans list by PlayerType; getters stop at the first match, while setters change every
 * match. Setting Coins, Souls, XP or Skulls clamps negatives to zero and notifies the static
 * observer arrays in PlayerProgressObservers, which all instances share.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class PlayerProgress
{
    /// <summary>
    /// GetDefaultPlayerProgress copies this into ApiVersion. MergePlayerProgress does not copy
    /// ApiVersion, so a merge target keeps its own value.
    /// </summary>
    public const int API_VERSION = 1;

    private int _apiVersion;
    private int _version;
    private int _coins;
    private int _souls;
    private int _playerLevel;
    private int _XP;
    private int _skulls;
    /// <summary>
    /// One XManData per character, looked up by PlayerType. It is null until assigned, and every
    /// per-character method reads it without a null check.
    /// </summary>
    List<XManData> _xMans;
    private int _totalGamesPlayed;
    private int _requiredZoneForZoneChest;
    private int _chestCycleIndex;
    private int _missionChestCycleIndex;
    private PlayerCapsuleData _playerCapsuleData;
    private MissionCapsule _missionCapsule;
    private FreeCapsule _freeCapsule;
    public int ApiVersion { get => _apiVersion; set => _apiVersion = value; }
    public int Version { get => _version; set => _version = value; }
    /// <summary>
    /// A clamp with int.MaxValue as the upper bound only lifts negatives: setting -30 stores 0.
    /// Observers receive the stored value on every set, even an unchanged one. Because the
    /// observers are static, setting this on any instance fires them, including a temporary
    /// profile.
    /// </summary>
    public int Coins { get => _coins; set { _coins = Mathf.Clamp(value, 0, int.MaxValue); PlayerProgressObservers.InvokeCoinsObservers(_coins); } }
    public int Souls { get => _souls; set { _souls = Mathf.Clamp(value, 0, int.MaxValue); PlayerProgressObservers.InvokeSoulsObservers(_souls); } }
    /// <summary>
    /// Clamped like the currencies, but no observer is notified.
    /// </summary>
    public int PlayerLevel { get => _playerLevel; set { _playerLevel = Mathf.Clamp(value, 0, int.MaxValue); } }
    public int XP { get => _XP; set { _XP = Mathf.Clamp(value, 0, int.MaxValue); PlayerProgressObservers.InvokeXPObservers(_XP); } }
    public int Skulls { get => _skulls; set { _skulls = Mathf.Clamp(value, 0, int.MaxValue); PlayerProgressObservers.InvokeSkulsObservers(_skulls); } }
    /// <summary>
    /// Stores the list reference as given, so later changes through the caller's reference show up
    /// here.
    /// </summary>
    public List<XManData> XMans { get => _xMans; set => _xMans = value; }
    public int TotalGamesPlayed { get => _totalGamesPlayed; set => _totalGamesPlayed = value; }
    public int RequiredZoneForZoneChest { get => _requiredZoneForZoneChest; set => _requiredZoneForZoneChest = value; }
    public int ChestCycleIndex { get => _chestCycleIndex; set => _chestCycleIndex = value; }
    public int MissionChestCycleIndex { get => _missionChestCycleIndex; set => _missionChestCycleIndex = value; }
    public PlayerCapsuleData PlayerCapsuleData { get => _playerCapsuleData; set => _playerCapsuleData = value; }
    public MissionCapsule MissionCapsule { get => _missionCapsule; set => _missionCapsule = value; }
    public FreeCapsule FreeCapsule { get => _freeCapsule; set => _freeCapsule = value; }

    /// <summary>
    /// Because the currency setters fire the static observers, building a default profile invokes
    /// any registered observers with 200, 50, 1 and 5.
    /// </summary>
    public static PlayerProgress GetDefaultPlayerProgress(bool applyRandomUnlock)
    {
        PlayerProgress playerProgress = new PlayerProgress();
        playerProgress.ApiVersion = API_VERSION;
        playerProgress.Version = 1;
        playerProgress.Coins = 200;
        playerProgress.Souls = 50;
        playerProgress.PlayerLevel = 1;
        playerProgress.XP = 1;
        playerProgress.Skulls = 5;
        // Fifteen entries; the capacity of 21 only presizes the list. Only NORMAL starts unlocked,
        // with one instance.
        playerProgress.XMans = new List<XManData>(21)
        {   new XManData{PlayerType = PlayerType.NORMAL, Instances = 1, IsUnlocked  = true,FlameSizeLevel = 0, NoOfBombLevel = 0,SpeedLevel = 0, XPowerTime = 0,XPowerStrength = 0 },
            new XManData{PlayerType = PlayerType.FIRE_MEN, Instances = 0, IsUnlocked = false, FlameSizeLevel = 0, NoOfBombLevel = 0, SpeedLevel = 0, XPowerTime =0,XPowerStrength = 0 },
            new XManData{PlayerType = PlayerType.SUPER_SPEED, Instances = 0, IsUnlocked = false, FlameSizeLevel = 0, NoOfBombLevel = 0, SpeedLevel = 0, XPowerTime = 0,XPowerStrength = 0 },
            new XManData{PlayerType = PlayerType.SLOW_MOTION, Instances = 0, IsUnlocked = false, FlameSizeLevel = 0, NoOfBombLevel = 0, SpeedLevel = 0, XPowerTime =0,XPowerStrength = 0 },
            new XManData{PlayerType = PlayerType.UNLIMITED_BOMB, Instances = 0, IsUnlocked = false, FlameSizeLevel = 0, NoOfBombLevel = 0, SpeedLevel = 0, XPowerTime = 0,XPowerStrength = 0 },
            new XManData{PlayerType = PlayerType.HAMMER_HEAD, Instances = 0, IsUnlocked = false, FlameSizeLevel = 0, NoOfBombLevel = 0, SpeedLevel =0, XPowerTime = 0,XPowerStrength = 0 },
            new XManData{PlayerType = PlayerType.BIG_BOMB, Instances = 0, IsUnlocked = false, FlameSizeLevel = 0, NoOfBombLevel = 0, SpeedLevel = 0, XPowerTime = 0,XPowerStrength = 0 },
            new XManData{PlayerType = PlayerType.STAR, Instances = 0, IsUnlocked = false, FlameSizeLevel = 0, NoOfBombLevel = 0, SpeedLevel =0, XPowerTime = 0,XPowerStrength = 0 },
            new XManData{PlayerType = PlayerType.BOMB_BELT, Instances = 0, IsUnlocked = false, FlameSizeLevel = 0, NoOfBombLevel = 0, SpeedLevel = 0, XPowerTime = 0,XPowerStrength = 0 },
            new XManData{PlayerType = PlayerType.SUPER_FLAME, Instances = 0, IsUnlocked = false, FlameSizeLevel = 0, NoOfBombLevel = 0, SpeedLevel = 0, XPowerTime = 0,XPowerStrength = 0 },
            new XManData{PlayerType = PlayerType.ICE_MEN, Instances = 0, IsUnlocked = false, FlameSizeLevel = 0, NoOfBombLevel = 0, SpeedLevel = 0, XPowerTime = 0,XPowerStrength = 0 },
            new XManData{PlayerType = PlayerType.SCREEN_BLINK, Instances = 0, IsUnlocked = false, FlameSizeLevel = 0, NoOfBombLevel = 0, SpeedLevel = 0, XPowerTime = 0,XPowerStrength = 0 },
            new XManData{PlayerType = PlayerType.WALL_PASS, Instances = 0, IsUnlocked = false, FlameSizeLevel = 0, NoOfBombLevel = 0, SpeedLevel = 0, XPowerTime = 0,XPowerStrength = 0 },
            new XManData{PlayerType = PlayerType.SHIELD, Instances = 0, IsUnlocked = false, FlameSizeLevel = 0, NoOfBombLevel = 0, SpeedLevel = 0,XPowerTime = 0,XPowerStrength = 0 },
            new XManData{PlayerType = PlayerType.MAGNET, Instances = 0, IsUnlocked = false, FlameSizeLevel = 0, NoOfBombLevel = 0, SpeedLevel = 0, XPowerTime = 0,XPowerStrength = 0 }
        };
        // Random unlocking runs before seeding and only flips IsUnlocked. The seeding loop below
        // covers every entry whether it is locked or not.
        if (applyRandomUnlock)
            ApplyInitialRandomUnlock(playerProgress.XMans);
        PlayerType pType;
        for (int i = 0; i < playerProgress.XMans.Count; i++)
        {
            pType = playerProgress.XMans[i].PlayerType;
            // A character with no key in the table keeps all levels at 0. If the key is present,
            // its list must hold at least one element, or the [0] index throws.
            if (GlobalConfig.Instance.PlayerUpgradeData.PlayerNewUpgrades.ContainsKey(pType))
            {
                // NewUpgrade fields default to -1, so a field the table leaves unset clamps to 0.
                // For example, Flame 2 with Speed unset gives FlameSizeLevel 2 and SpeedLevel 0.
                playerProgress.XMans[i].FlameSizeLevel = Mathf.Clamp(GlobalConfig.Instance.PlayerUpgradeData.PlayerNewUpgrades[pType][0].Flame, 0, int.MaxValue);
                playerProgress.XMans[i].NoOfBombLevel = Mathf.Clamp(GlobalConfig.Instance.PlayerUpgradeData.PlayerNewUpgrades[pType][0].Bombs, 0, int.MaxValue);
                playerProgress.XMans[i].SpeedLevel = Mathf.Clamp(GlobalConfig.Instance.PlayerUpgradeData.PlayerNewUpgrades[pType][0].Speed, 0, int.MaxValue);
                playerProgress.XMans[i].XPowerTime = Mathf.Clamp(GlobalConfig.Instance.PlayerUpgradeData.PlayerNewUpgrades[pType][0].XPowerTime, 0, int.MaxValue);
                playerProgress.XMans[i].XPowerStrength = Mathf.Clamp(GlobalConfig.Instance.PlayerUpgradeData.PlayerNewUpgrades[pType][0].XPowerStrength, 0, float.MaxValue);
            }
        }
        playerProgress.TotalGamesPlayed = 0;
        playerProgress.RequiredZoneForZoneChest = 1;
        playerProgress.ChestCycleIndex = 0;
        playerProgress.MissionChestCycleIndex = 1;
        // Capsule data starts with an empty list. MissionCapsule and FreeCapsule stay null.
        playerProgress.PlayerCapsuleData = new PlayerCapsuleData();
        playerProgress.PlayerCapsuleData.PlayerCurrentCapsules = new List<PlayerCapsule>(0);
        return playerProgress;
    }

    /// <summary>
    /// Sorts the entries into buckets by GlobalConfig.GetPlayerCardType, shuffles each bucket, and
    /// unlocks the leading entries: two PRIVATE, one COMMANDO, one MERCENARY and no ELITE. Card
    /// types outside these four are ignored. The buckets hold the same XManData objects as the
    /// caller's list, so unlocking here changes that list. The PRIVATE bucket needs at least two
    /// entries, and COMMANDO and MERCENARY at least one each, or the indexing throws. An entry that
    /// is already unlocked can be picked, which then adds no new unlock.
    /// </summary>
    private static void ApplyInitialRandomUnlock(List<XManData> XMans)
    {
        List<XManData> privateList = new List<XManData>();
        List<XManData> commandoList = new List<XManData>();
        List<XManData> mercenaryList = new List<XManData>();
        List<XManData> eliteList = new List<XManData>();
        for (int i = 0; i < XMans.Count; i++)
        {
            switch (GlobalConfig.GetPlayerCardType(XMans[i].PlayerType))
            {
                case CardType.PRIVATE:
                    privateList.Add(XMans[i]);
                    break;
                case CardType.COMMANDO:
                    commandoList.Add(XMans[i]);
                    break;
                case CardType.MERCENARY:
                    mercenaryList.Add(XMans[i]);
                    break;
                case CardType.ELITE:
                    eliteList.Add(XMans[i]);
                    break;
                default:
                    break;
            }
        }

        // Taking fixed leading indices only yields a random pick because each bucket is shuffled
        // first.
        privateList.Shuffle();
        commandoList.Shuffle();
        mercenaryList.Shuffle();
        eliteList.Shuffle();

        // Unlock 2 private players randomly
        for (int i = 0; i < 2; i++)
        {
            privateList[i].IsUnlocked = true;
        }

        // Unlock 1 commando players randomly
        for (int i = 0; i < 1; i++)
        {
            commandoList[i].IsUnlocked = true;
        }

        // Unlock 1 mercenary players randomly
        for (int i = 0; i < 1; i++)
        {
            mercenaryList[i].IsUnlocked = true;
        }

        // Unlock 0 elite players randomly
        for (int i = 0; i < 0; i++)
        {
            eliteList[i].IsUnlocked = true;
        }
    }

    //Testing only for unlock & give random instancesto all X-Men
    private static void UnlockAndGiveRandomInstanceForTest(List<XManData> XMans)
    {
        for (int i = 0; i < XMans.Count; i++)
        {
            XMans[i].IsUnlocked = true;
            XMans[i].Instances = UnityEngine.Random.Range(50, 100);
        }
    }

    /// <summary>
    /// Writes into `to` and returns that same object. The currency setters fire observers along the
    /// way.
    /// </summary>
    public static PlayerProgress MergePlayerProgress(PlayerProgress from, PlayerProgress to)
    {
        to.Version = from.Version;
        to.Coins = from.Coins;
        to.Souls = from.Souls;
        to.PlayerLevel = from.PlayerLevel;
        to.XP = from.XP;
        to.Skulls = from.Skulls;

        // The loop walks `to`'s list. A character present only in `from` is therefore dropped, and
        // a character missing from `from` keeps `to`'s entry. Matched entries are replaced by
        // reference, so afterwards both profiles share those XManData objects.
        for (int i = 0; i < to.XMans.Count; i++)
        {
            XManData xManData = from.XMans.Find(x => x.PlayerType == to.XMans[i].PlayerType);
            if (xManData != null)
                to.XMans[i] = xManData;
        }
        to.TotalGamesPlayed = from.TotalGamesPlayed;
        to.RequiredZoneForZoneChest = from.RequiredZoneForZoneChest;
        to.ChestCycleIndex = from.ChestCycleIndex;
        to.MissionChestCycleIndex = from.MissionChestCycleIndex;
        // A null capsule object in `from` leaves `to`'s value in place rather than clearing it.
        if (from.PlayerCapsuleData != null)
            to.PlayerCapsuleData = from.PlayerCapsuleData;
        if (from.MissionCapsule != null)
            to.MissionCapsule = from.MissionCapsule;
        if (from.FreeCapsule != null)
            to.FreeCapsule = from.FreeCapsule;

        return to;
    }

    /// <summary>
    /// Returns the first matching entry's count. An unknown type gives 0, the same as a known
    /// character with no instances.
    /// </summary>
    public int GetPlayerInstances(PlayerType playerType)
    {
        for (int i = 0; i < XMans.Count; i++)
        {
            if (XMans[i].PlayerType == playerType)
                return XMans[i].Instances;
        }
        return 0;
    }

    /// <summary>
    /// Updates every entry with this type and does nothing for an unknown type. A negative amount
    /// is accepted, and the result floors at 0: 3 + (-5) stores 0. Adding to a locked character
    /// also unlocks it.
    /// </summary>
    public void AddPlayerInstances(PlayerType playerType, int instances)
    {
        for (int i = 0; i < XMans.Count; i++)
        {
            if (XMans[i].PlayerType == playerType)
            {

                XMans[i].Instances = Mathf.Clamp(XMans[i].Instances + instances, 0, int.MaxValue);
                if (!XMans[i].IsUnlocked)
                    XMans[i].IsUnlocked = true;
            }
        }
    }

    /// <summary>
    /// The count floors at 0: removing 5 from 3 stores 0.
    /// </summary>
    public void RemovePlayerInstances(PlayerType playerType, int instances)
    {
        for (int i = 0; i < XMans.Count; i++)
        {
            if (XMans[i].PlayerType == playerType)
            {
                XMans[i].Instances = Mathf.Clamp(XMans[i].Instances - instances, 0, int.MaxValue);
                if (!XMans[i].IsUnlocked)
                    XMans[i].IsUnlocked = true;
            }
        }
    }

    public bool GetPlayerIsUnlocked(PlayerType playerType)
    {
        for (int i = 0; i < XMans.Count; i++)
        {
            if (XMans[i].PlayerType == playerType)
                return XMans[i].IsUnlocked;
        }
        return false;
    }

    /// <summary>
    /// Removes exactly one instance, using the same flooring at 0.
    /// </summary>
    public void DecreaseInstance(PlayerType playerType)
    {
        RemovePlayerInstances(playerType, 1);
    }

    /// <summary>
    /// Same lookup pattern as the other getters: the first match wins, and 0 is returned when the
    /// type is absent.
    /// </summary>
    public int GetFlameUpgradeValue(PlayerType playerType)
    {
        for (int i = 0; i < XMans.Count; i++)
        {
            if (XMans[i].PlayerType == playerType)
                return XMans[i].FlameSizeLevel;
        }
        return 0;
    }

    /// <summary>
    /// Stores the value unclamped on every matching entry. Flame, bomb, speed and XPower setters
    /// below all follow this pattern.
    /// </summary>
    public void SetFlameUpgradeValue(PlayerType playerType, int value)
    {
        for (int i = 0; i < XMans.Count; i++)
        {
            if (XMans[i].PlayerType == playerType)
                XMans[i].FlameSizeLevel = value;
        }
    }

    public int GetBombUpgradeValue(PlayerType playerType)
    {
        for (int i = 0; i < XMans.Count; i++)
        {
            if (XMans[i].PlayerType == playerType)
                return XMans[i].NoOfBombLevel;
        }
        return 0;
    }

    public void SetBombUpgradeValue(PlayerType playerType, int value)
    {
        for (int i = 0; i < XMans.Count; i++)
        {
            if (XMans[i].PlayerType == playerType)
                XMans[i].NoOfBombLevel = value;
        }
    }

    public int GetSpeedUpgradeValue(PlayerType playerType)
    {
        for (int i = 0; i < XMans.Count; i++)
        {
            if (XMans[i].PlayerType == playerType)
                return XMans[i].SpeedLevel;
        }
        return 0;
    }

    public void SetSpeedUpgradeValue(PlayerType playerType, int value)
    {
        for (int i = 0; i < XMans.Count; i++)
        {
            if (XMans[i].PlayerType == playerType)
                XMans[i].SpeedLevel = value;
        }
    }

    public int GetXPowerTimeUpgradeValue(PlayerType playerType)
    {
        for (int i = 0; i < XMans.Count; i++)
        {
            if (XMans[i].PlayerType == playerType)
                return XMans[i].XPowerTime;
        }
        return 0;
    }

    public void SetXPowerTimeUpgradeValue(PlayerType playerType, int value)
    {
        for (int i = 0; i < XMans.Count; i++)
        {
            if (XMans[i].PlayerType == playerType)
                XMans[i].XPowerTime = value;
        }
    }

    /// <summary>
    /// An absent type returns 0, converted to 0f.
    /// </summary>
    public float GetXPowerStrengthUpgradeValue(PlayerType playerType)
    {
        for (int i = 0; i < XMans.Count; i++)
        {
            if (XMans[i].PlayerType == playerType)
                return XMans[i].XPowerStrength;
        }
        return 0;
    }

    public void SetXPowerStrengthUpgradeValue(PlayerType playerType, float value)
    {
        for (int i = 0; i < XMans.Count; i++)
        {
            if (XMans[i].PlayerType == playerType)
                XMans[i].XPowerStrength = value;
        }
    }

    /// <summary>
    /// Sums only the flame, bomb and speed levels; XPower fields are left out. For example, levels
    /// 2, 1 and 3 give 6.
    /// </summary>
    public int GetCurrentUpgradeId(PlayerType playerType)
    {
        for (int i = 0; i < XMans.Count; i++)
        {
            if (XMans[i].PlayerType == playerType)
                return XMans[i].FlameSizeLevel + XMans[i].NoOfBombLevel + XMans[i].SpeedLevel;
        }
        return 0;
    }

    /// <summary>
    /// An independent counter. It starts at 0, because the default builder never sets it.
    /// </summary>
    public int GetCurrentUpgradeIndex(PlayerType playerType)
    {
        for (int i = 0; i < XMans.Count; i++)
        {
            if (XMans[i].PlayerType == playerType)
                return XMans[i].CurrentUpgradeIndex;
        }
        return 0;
    }

    /// <summary>
    /// Changes only the counter, not any level. No upper bound is applied here.
    /// </summary>
    public void IncreaseCurrentUpgradeIndexByOne(PlayerType playerType)
    {
        for (int i = 0; i < XMans.Count; i++)
        {
            if (XMans[i].PlayerType == playerType)
                XMans[i].CurrentUpgradeIndex++;
        }
    }

    /// <summary>
    /// Builds a filtered list on each call and picks a uniform index from 0 to Count-1, since
    /// Random.Range excludes its maximum. Returns PlayerType.NONE when no unlocked character has
    /// this card type.
    /// </summary>
    private PlayerType GetUnlockedPlayer(CardType cardType)
    {
        List<XManData> xManData = XMans.FindAll(x => x.IsUnlocked && GlobalConfig.GetPlayerCardType(x.PlayerType) == cardType);
        if (xManData.Count > 0)
            return xManData[UnityEngine.Random.Range(0, xManData.Count)].PlayerType;
        else
            return PlayerType.NONE;
    }

    public PlayerType GetUnlockedPrivatePlayer()
    {
        return GetUnlockedPlayer(CardType.PRIVATE);
    }

    /// <summary>
    /// Falls back to PRIVATE when no COMMANDO character is unlocked. The result is NONE only if
    /// both tiers are empty.
    /// </summary>
    public PlayerType GetUnlockedCommandoPlayer()
    {
        PlayerType playerType = PlayerType.NONE;
        playerType = GetUnlockedPlayer(CardType.COMMANDO);
        if (playerType == PlayerType.NONE)
            playerType = GetUnlockedPlayer(CardType.PRIVATE);
        return playerType;
    }

    public PlayerType GetUnlockedMercenaryPlayer()
    {
        PlayerType playerType = PlayerType.NONE;
        playerType = GetUnlockedPlayer(CardType.MERCENARY);

        if (playerType == PlayerType.NONE)
            playerType = GetUnlockedPlayer(CardType.COMMANDO);
        if (playerType == PlayerType.NONE)
            playerType = GetUnlockedPlayer(CardType.PRIVATE);

        return playerType;
    }

    /// <summary>
    /// Tries each tier downward, ELITE, MERCENARY, COMMANDO, PRIVATE, and returns a random unlocked
    /// character from the first tier that is not empty.
    /// </summary>
    public PlayerType GetUnlockedElitePlayer()
    {
        PlayerType playerType = PlayerType.NONE;
        playerType = GetUnlockedPlayer(CardType.ELITE);

        if (playerType == PlayerType.NONE)
            playerType = GetUnlockedPlayer(CardType.MERCENARY);
        if (playerType == PlayerType.NONE)
            playerType = GetUnlockedPlayer(CardType.COMMANDO);
        if (playerType == PlayerType.NONE)
            playerType = GetUnlockedPlayer(CardType.PRIVATE);

        return playerType;
    }

    /// <summary>
    /// Mirror of GetUnlockedPlayer that picks among locked characters of one card type, or returns
    /// NONE.
    /// </summary>
    public PlayerType GetRandomLockedPlayer(CardType cardType)
    {
        List<XManData> xManData = XMans.FindAll(x => !x.IsUnlocked && GlobalConfig.GetPlayerCardType(x.PlayerType) == cardType);
        if (xManData.Count > 0)
            return xManData[UnityEngine.Random.Range(0, xManData.Count)].PlayerType;
        else
            return PlayerType.NONE;
    }

    /// <summary>
    /// Has no card-type filter and does not skip NORMAL, so a locked NORMAL entry can be returned,
    /// unlike in GetPlayerCount.
    /// </summary>
    public PlayerType GetRandomLockedPlayer()
    {
        List<XManData> xManData = XMans.FindAll(x => !x.IsUnlocked);
        if (xManData.Count > 0)
            return xManData[UnityEngine.Random.Range(0, xManData.Count)].PlayerType;
        else
            return PlayerType.NONE;
    }

    /// <summary>
    /// Excludes NORMAL and counts the entries whose unlock state equals the flag. On a default
    /// profile built without random unlock, GetPlayerCount(false) is 14 and GetPlayerCount(true) is
    /// 0.
    /// </summary>
    public int GetPlayerCount(bool isUnlocked)
    {
        int count = 0;
        for (int i = 0; i < XMans.Count; i++)
        {
            if (XMans[i].PlayerType != PlayerType.NORMAL && XMans[i].IsUnlocked == isUnlocked)
                count++;
        }
        return count;
    }

    /// <summary>
    /// Same count, additionally filtered to characters whose GlobalConfig card type matches.
    /// </summary>
    public int GetPlayerCount(CardType cardType, bool isUnlocked)
    {
        int count = 0;
        for (int i = 0; i < XMans.Count; i++)
        {
            if (XMans[i].PlayerType != PlayerType.NORMAL && GlobalConfig.GetPlayerCardType(XMans[i].PlayerType) == cardType && XMans[i].IsUnlocked == isUnlocked)
                count++;
        }
        return count;
    }


}

/// <summary>
/// A mutable per-character record. It is handed around by reference, so edits through any holder
/// show up in every profile that shares it.
/// </summary>
public class XManData
{
    private PlayerType _playerType;
    private bool _isUnlocked;
    private int _instances;
    private int _speedLevel;
    private int _noOfBombLevel;
    private int _flameSizeLevel;
    private int _xPowerTime;
    private float _xPowerStrength;
    private int _currentUpgradeIndex;

    public PlayerType PlayerType { get => _playerType; set => _playerType = value; }
    public bool IsUnlocked { get => _isUnlocked; set => _isUnlocked = value; }
    public int Instances { get => _instances; set => _instances = value; }
    public int SpeedLevel { get => _speedLevel; set => _speedLevel = value; }
    public int NoOfBombLevel { get => _noOfBombLevel; set => _noOfBombLevel = value; }
    public int FlameSizeLevel { get => _flameSizeLevel; set => _flameSizeLevel = value; }
    public int XPowerTime { get => _xPowerTime; set => _xPowerTime = value; }
    public float XPowerStrength { get => _xPowerStrength; set => _xPowerStrength = value; }
    public int CurrentUpgradeIndex { get => _currentUpgradeIndex; set => _currentUpgradeIndex = value; }
}

/// <summary>
/// Static observer lists, one per currency, shared across all PlayerProgress instances for the life
/// of the app domain.
/// </summary>
public class PlayerProgressObservers
{
    public static Action<int>[] CoinsObservers = new Action<int>[0];
    public static Action<int>[] SkulsObservers = new Action<int>[0];
    public static Action<int>[] SoulsObservers = new Action<int>[0];
    public static Action<int>[] XPObservers = new Action<int>[0];

    public static void AddCoinsObserver(Action<int> observer)
    {
        // Array.Resize allocates a longer array, copies the old entries and reassigns the field,
        // so each add costs O(n). Adding the same delegate twice makes it run twice.
        Array.Resize(ref CoinsObservers, CoinsObservers.Length + 1);
        CoinsObservers[CoinsObservers.Length - 1] = observer;
    }

    public static void InvokeCoinsObservers(int value)
    {
        // Observers run in the order they were added. Length is reread on every iteration, so an
        // observer added during this loop also runs in the same pass. A null entry throws when it
        // is reached.
        for (int i = 0; i < CoinsObservers.Length; i++)
        {
            CoinsObservers[i](value);
        }
    }

    public static void AddSkulsObservers(Action<int> observer)
    {
        Array.Resize(ref SkulsObservers, SkulsObservers.Length + 1);
        SkulsObservers[SkulsObservers.Length - 1] = observer;
    }

    public static void InvokeSkulsObservers(int value)
    {
        for (int i = 0; i < SkulsObservers.Length; i++)
        {
            SkulsObservers[i](value);
        }
    }

    public static void AddSoulsObservers(Action<int> observer)
    {
        Array.Resize(ref SoulsObservers, SoulsObservers.Length + 1);
        SoulsObservers[SoulsObservers.Length - 1] = observer;
    }

    public static void InvokeSoulsObservers(int value)
    {
        for (int i = 0; i < SoulsObservers.Length; i++)
        {
            SoulsObservers[i](value);
        }
    }

    public static void AddXPObservers(Action<int> observer)
    {
        Array.Resize(ref XPObservers, XPObservers.Length + 1);
        XPObservers[XPObservers.Length - 1] = observer;
    }

    public static void InvokeXPObservers(int value)
    {
        for (int i = 0; i < XPObservers.Length; i++)
        {
            XPObservers[i](value);
        }
    }

    /// <summary>
    /// The only way to remove observers: all four arrays are replaced at once with empty ones.
    /// </summary>
    public static void ClearPlayerProgressObservers()
    {
        CoinsObservers = new Action<int>[0];
        SkulsObservers = new Action<int>[0];
        SoulsObservers = new Action<int>[0];
        XPObservers = new Action<int>[0];
    }
}
