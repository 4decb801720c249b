using System;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Storage;
using Newtonsoft.Json;
using PhotonHashtable = ExitGames.Client.Photon.Hashtable;
using UnityEngine;
using Random = System.Random;

public class GlobalConfig
{
    #region Classes

    public static GlobalConfig Instance;
    
    private List<string> _androidForceUpdateVersions = new List<string>();
    private List<string> _androidMultiplayerUpdateVersions = new List<string>();
    private List<string> _iosForceUpdateVersions = new List<string>();
    private List<string> _iosMultiplayerUpdateVersions = new List<string>();

    private CapsuleData _capsuleData;
    private RandomHeroData _randomHeroData;
    private SpinData _spinData;
    private PlayerUpgradeData _playerUpgradeData;
    private Dictionary<ZoneType, int> _requiredTrophiesForZone;
    private ReviveData _reviveData;
   
    private Dictionary<PlayerLevel,int> _requiredXPForPlayerLevel;
    private Dictionary<PlayerLevel,int> _xpRewardIfWon;
    private Dictionary<PlayerLevel,int> _xpRewardIfLost;
    private List<CapsuleType> _capsuleRewardCycle;

    private List<IAPData> _chestIAPData;
    private List<IAPData> _soulsIAPData; 
    private List<IAPData> _coinsIAPData;

    private List<TrophieByRange> _trophieRewards;
    private List<TrophieByRange> _trophiePenalty;

    private Dictionary<PlayerType, CardType> _playersCardType;
    private Dictionary<int,CardType> _cardUnlockCycle;

    private object _zoneData;
    public List<string> AndroidForceUpdateVersions
    {
        get { return _androidForceUpdateVersions; }
        set { _androidForceUpdateVersions = value; }
    }

    public List<string> AndroidMultiplayerUpdateVersions
    {
        get { return _androidMultiplayerUpdateVersions; }
        set { _androidMultiplayerUpdateVersions = value; }
    }

    public List<string> IosForceUpdateVersions
    {
        get { return _iosForceUpdateVersions; }
        set { _iosForceUpdateVersions = value; }
    }

    public List<string> IosMultiplayerUpdateVersions
    {
        get { return _iosMultiplayerUpdateVersions; }
        set { _iosMultiplayerUpdateVersions = value; }
    }

    #endregion
   
    #region PropertyTypes
    public CapsuleData CapsuleData
    {
        get { return _capsuleData; }
        set { _capsuleData = value; }
    }

    public RandomHeroData RandomHeroData
    {
        get { return _randomHeroData; }
        set { _randomHeroData = value; }
    }

    public SpinData SpinData
    {
        get { return _spinData; }
        set { _spinData = value; }
    }

    public PlayerUpgradeData PlayerUpgradeData
    {
        get { return _playerUpgradeData; }
        set { _playerUpgradeData = value; }
    }

    public Dictionary<ZoneType, int> RequiredTrophiesForZone
    {
        get { return _requiredTrophiesForZone; }
        set { _requiredTrophiesForZone = value; }
    }


    public ReviveData ReviveData
    {
        get { return _reviveData; }
        set { _reviveData = value; }
    }

    public Dictionary<PlayerLevel, int> RequiredXPForPlayerLevel
    {
        get { return _requiredXPForPlayerLevel; }
        set { _requiredXPForPlayerLevel = value; }
    }

    public Dictionary<PlayerLevel, int> XPRewardIfWon
    {
        get { return _xpRewardIfWon; }
        set { _xpRewardIfWon = value; }
    }

    public Dictionary<PlayerLevel, int> XPRewardIfLost
    {
        get { return _xpRewardIfLost; }
        set { _xpRewardIfLost = value; }
    }

    public List<CapsuleType> CapsuleRewardCycle
    {
        get { return _capsuleRewardCycle; }
        set { _capsuleRewardCycle = value; }
    }

    public List<IAPData> ChestIAPData
    {
        get { return _chestIAPData; }
        set { _chestIAPData = value; }
    }

    public List<IAPData> SoulsIAPData
    {
        get { return _soulsIAPData; }
        set { _soulsIAPData = value; }
    }

    public List<IAPData> CoinsIAPData
    {
        get { return _coinsIAPData; }
        set { _coinsIAPData = value; }
    }

    public List<TrophieByRange> TrophieRewards
    {
        get { return _trophieRewards; }
        set { _trophieRewards = value; }
    }

    public List<TrophieByRange> TrophiePenalty
    {
        get { return _trophiePenalty; }
        set { _trophiePenalty = value; }
    }

    public Dictionary<PlayerType, CardType> PlayersCardType
    {
        get { return _playersCardType; }
        set { _playersCardType = value; }
    }

    public Dictionary<int, CardType> CardUnlockCycle
    {
        get { return _cardUnlockCycle; }
        set { _cardUnlockCycle = value; }
    }

    public object ZoneData
    {
        get { return _zoneData; }
        set { _zoneData = value; }
    }

    #endregion

    #region Logic
    public static int GetRewardTrophies(int levelTime)
    {
      
     foreach (var trophie in Instance.TrophieRewards)
         {
            if (levelTime <= trophie.Range.MaxValue && levelTime >= trophie.Range.MinValue)
            {             
                return trophie.Trophies;
            }
        }
        return  25;
    }

    public static int GetStarByTrophies(int trophies)
    {
        foreach (var trophie in Instance.TrophieRewards)
        {
            if (trophies == trophie.Trophies)
            {
                return trophie.Star;
            }
        }
        return 1;
    }

    public static int GetRewardXPsIfWon(PlayerLevel level)
    {   
        return Instance.XPRewardIfWon[level];
             
    }


    public static int GetSoulsForDeathRevive(ZoneType zoneType, int  reviveCounter)
    {
        if (Instance.ReviveData.AllZoneReviveData.ContainsKey(zoneType)&&
            reviveCounter < Instance.ReviveData.AllZoneReviveData[zoneType].SoulForDeathRevive.Count)
        {
            return Instance.ReviveData.AllZoneReviveData[zoneType].SoulForDeathRevive[reviveCounter];
        }

        return 1;
       
    }

    public static int GetSoulsForTimeOverRevive(ZoneType zoneType, int reviveCounter)
    {
        if (Instance.ReviveData.AllZoneReviveData.ContainsKey(zoneType)&& reviveCounter <
            Instance.ReviveData.AllZoneReviveData[zoneType].SoulForTimeOverRevive.Count)
         {
            return Instance.ReviveData.AllZoneReviveData[zoneType].SoulForTimeOverRevive[reviveCounter];
         }

        return 1;
    }

    public static int GetRewardXPsIfLoss(PlayerLevel level)
    {
      return Instance.XPRewardIfLost[level];
    }

    public static int GetPenaltyTrophies(int levelTime)
    {    
        foreach (var trophie in Instance.TrophiePenalty)
        {
            if (levelTime <= trophie.Range.MaxValue && levelTime >= trophie.Range.MinValue)
            {
                
                return trophie.Trophies;
            }
        }
        return  13;
      
    }

    public static string GetPlayerInfo(PlayerType playerType)
    {
      return  Instance.PlayerUpgradeData.PlayerInfos[playerType];
    }
    public static string GetPlayerName(PlayerType playerType)
    {
        return Instance.PlayerUpgradeData.PlayerNames[playerType];
    }

    public static CardType GetPlayerCardType(PlayerType playerType)
    {
        if (Instance.PlayersCardType.ContainsKey(playerType))
        {
            return Instance.PlayersCardType[playerType];
        }
        return CardType.NONE;
    }

    public static int GetPlayerLevel(int playerXP)
    {
        var ordered = Instance.RequiredXPForPlayerLevel.OrderBy(entry => entry.Value);
        foreach (var entry in ordered)
        {            
            if (entry.Value > playerXP)
            {
                return (int)entry.Key-1 ;
            }
        }
        return 14;
    }

    public static int GetNextLevelXP(PlayerLevel nextLevel)
    {
        if (Instance.RequiredXPForPlayerLevel.ContainsKey(nextLevel))
        {
            return Instance.RequiredXPForPlayerLevel[nextLevel];
        }
        else
        {
            return (0);
        }
    }

    public static Capsule GetCapsule(CapsuleType capsuleType)
    {
        if (Instance.CapsuleData.Capsules.ContainsKey(capsuleType))
        {
            return Instance.CapsuleData.Capsules[capsuleType];
        }

        return null;
    }

    public static CapsuleReward GetCapsuleReward(CapsuleType capsuleType, int zoneId)
    {
        if (Instance.CapsuleData.Capsules.ContainsKey(capsuleType))
        {
            return Instance.CapsuleData.Capsules[capsuleType].Rewards[zoneId];
        }

        return null;
    }

    public static CardType GetUnlockPlayerCardTypeForMissionCapsule(int missionCapsuleCycle)
    {
        if (Instance.CapsuleData.Capsules.ContainsKey(CapsuleType.MISSION_CAPSULE) &&
            Instance.CapsuleData.Capsules[CapsuleType.MISSION_CAPSULE].UnlockNewCard&& 
            Instance.CardUnlockCycle.ContainsKey(missionCapsuleCycle))            
        {
            return Instance.CardUnlockCycle[missionCapsuleCycle];
        }
        return CardType.NONE; 
    }

    public static NewUpgrade GetUpgradeByIndex(PlayerType playerType, int index)
    {
        if (Instance.PlayerUpgradeData.PlayerNewUpgrades.ContainsKey(playerType))
        {
            return Instance.PlayerUpgradeData.PlayerNewUpgrades[playerType][index];
        }

        return null;
    }    

    public static int GetUpgradePriceByType(CardType cardType, int index)
    {
        if (Instance.PlayerUpgradeData.PlayerNewUpgradesCoins.ContainsKey(cardType))
             {
                return Instance.PlayerUpgradeData.PlayerNewUpgradesCoins[cardType][index];
                }
        return 0;
    }

    public static int GetUpgradeCardByType(CardType cardType, int index)
    {
        if (Instance.PlayerUpgradeData.PlayerNewUpgradesCards.ContainsKey(cardType))
        {
            return Instance.PlayerUpgradeData.PlayerNewUpgradesCards[cardType][index];
        }

        return 0;
    }

    public static GlobalConfig GetDefaultConfig()
    {
        var globalConfig = new GlobalConfig();
        globalConfig.CapsuleData = new CapsuleData();
        globalConfig.CapsuleData.Capsules = new Dictionary<CapsuleType, Capsule>()
        {
            {CapsuleType.FREE_CAPSULE,new Capsule {CapsuleType = CapsuleType.FREE_CAPSULE,UnlockNewCard = false,UnlockTime = 14400,
            Rewards = new List<CapsuleReward> {new CapsuleReward()
            {
                CardInstances = new RandomRange {MinValue = 0, MaxValue = 1}
            },                      
            new CapsuleReward()
            {
                CardInstances = new RandomRange {MinValue = 0, MaxValue = 1}
            },            
            new CapsuleReward()
            {
                CardInstances = new RandomRange {MinValue = 0, MaxValue = 1}
            },

                new CapsuleReward()
                {
                    CardInstances = new RandomRange {MinValue = 0, MaxValue = 1}
                },

                new CapsuleReward()
                {
                    CardInstances = new RandomRange {MinValue = 0, MaxValue = 1}
                },

                new CapsuleReward()
                {
                    CardInstances = new RandomRange {MinValue = 0, MaxValue = 1}
                },

                new CapsuleReward()
                {
                    CardInstances = new RandomRange {MinValue = 0, MaxValue = 1}
                },

                new CapsuleReward()
                {
                    CardInstances = new RandomRange {MinValue = 0, MaxValue = 1}
                },

                new CapsuleReward()
                {
                    CardInstances = new RandomRange {MinValue = 0, MaxValue = 1}
                },

                new CapsuleReward()
                {
                    CardInstances = new RandomRange {MinValue = 0, MaxValue = 1}
                },

                new CapsuleReward()
                {
                    CardInstances = new RandomRange {MinValue = 0, MaxValue = 1}
                }
            } }
         }
    
        };

        globalConfig.PlayerUpgradeData = new PlayerUpgradeData();        
        globalConfig.RequiredTrophiesForZone = new Dictionary<ZoneType, int>()
        {
            {ZoneType.ZONE_1,100}
        };

        globalConfig.RequiredXPForPlayerLevel = new Dictionary<PlayerLevel, int>()
        {
            {PlayerLevel.LEVEL_1, 50}
        };
        globalConfig.XPRewardIfWon = new Dictionary<PlayerLevel, int>()
        {
            { PlayerLevel.LEVEL_1, 10 }
        };
        globalConfig.XPRewardIfLost = new Dictionary<PlayerLevel, int>()
        {
            { PlayerLevel.LEVEL_1, 3 }
        };

        globalConfig.CapsuleRewardCycle = new List<CapsuleType>()
        {
            CapsuleType.LEVEL_CAPSULE_1,
            CapsuleType.LEVEL_CAPSULE_2
        };

        globalConfig.SoulsIAPData = new List<IAPData>()
        {
            new IAPData(){ItemID = 1,ItemName = "Bottle of souls",Value = 85,Bonus =0 }
        };

        globalConfig.CoinsIAPData = new List<IAPData>()
        {
            new IAPData(){ItemID = 1,ItemName = "Pot of coins",Value = 600,Bonus =0 }
        };

        return globalConfig;

    }

    #endregion

    public static void ToObject(string json)
    {
        Instance = JsonConvert.DeserializeObject<GlobalConfig>(json);
        if (Instance.ZoneData.ToString() != String.Empty)
         {
            FirebaseManager.RaiseOnZoneDataReceived(Zone.ParseJsonToZoneList(Instance.ZoneData.ToString()));
         }
    }

    public static bool IsForceUpdateRequired()
    {
        string version = Application.version;
#if UNITY_IOS
        return Instance.IosForceUpdateVersions.Contains(version);
#else
        return Instance.AndroidForceUpdateVersions.Contains(version);
#endif
    }

    public static bool IsUpdateRequiredForMultiplayer()
    {
        string version = Application.version;
#if UNITY_IOS
        return Instance.IosMultiplayerUpdateVersions.Contains(version);
#else
        return Instance.AndroidMultiplayerUpdateVersions.Contains(version);
#endif
    }
}

public class IAPData
{
    private int _itmeId;
    private string _itemName;
    private int _value;
    private int _bonus;

    private float _price;

    public int ItemID
    {
        get { return _itmeId; }
        set { _itmeId = value; }
    }

    public string ItemName
    {
        get { return _itemName; }
        set { _itemName = value; }
    }

    public int Value
    {
        get { return _value; }
        set { _value = value; }
    }

    public int Bonus
    {
        get { return _bonus; }
        set { _bonus = value; }
    }

    public float Price
    {
        get { return _price;}
        set { _price = value; }
    }

}

public class TrophieByRange
{
    private RandomRange _range;
    private int _trophies;
    private int _star;

    public RandomRange Range
    {
        get { return _range; }
        set { _range = value; }
    }

    public int Trophies
    {
        get { return _trophies; }
        set { _trophies = value; }
    }
    
    public int Star
    {
        get { return _star; }
        set { _star = value; }
    }
}
