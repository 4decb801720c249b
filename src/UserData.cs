/*
 * Player record saved to and loaded from the server as one Json.NET string. It holds coin totals,
 * name, picture, game counts, level, achievements, the owned lifetime pack, input mode and
 * per-power counts. Json.NET reads and writes it through the public properties, so the property
 * names are the JSON keys. Renaming a property means older saved records no longer fill it on
 * load.
 */
using UnityEngine;

using System.Collections.Generic;
using Newtonsoft.Json;
public class UserData
{
    #region Member Variables
    //-----------------------------------------------------------
    // Readonly
    //-----------------------------------------------------------

    //-----------------------------------------------------------
    // Public variables
    //-----------------------------------------------------------

    //-----------------------------------------------------------
    // Private variables
    //-----------------------------------------------------------

    private long _userCoins;
    private long _coinsSpent;
    private string _profilePicture;
    private long _coinsWon;
    private string _userName;
    private int _totalGamesPlayed;
    private int _totalGamesWon;
    private int _playerLevel;
    /// <summary>
    /// Nested achievements are serialized through their AchievementsCollected property, as a
    /// dictionary of names to counts.
    /// </summary>
    private Achievments _userAchievements;
    /// <summary>
    /// 0 means no lifetime pack; any other value n makes GetCurrentPowerPack read pack list index n
    /// - 1.
    /// </summary>
    private int _lifeTimePowerPackID;
    private InputModes _inputMode;
    /// <summary>
    /// Keys are ProfileChanger names; new-player defaults seed three of them at 0.
    /// </summary>
    private Dictionary<string, int> _profileChangersPowers;
    /// <summary>
    /// Keys are GameChanger names; new-player defaults seed seven of them at 0.
    /// </summary>
    private Dictionary<string, int> _gameChangerPowers;
    #endregion

    #region Get Set Functions
    //-----------------------------------------------------------
    // GET SET
    //-----------------------------------------------------------
    public long UserCoins
    {
        get
        {
            return _userCoins;
        }
        set
        {
            _userCoins = value;
        }
    }

    public long CoinsSpent
    {
        get
        {
            return _coinsSpent;
        }
        set
        {
            _coinsSpent = value;
        }
    }

    public string ProfilePicture
    {
        get
        {
            return _profilePicture;
        }
        set
        {
            _profilePicture = value;
        }
    }

    public long CoinsWon
    {
        get
        {
            return _coinsWon;
        }
        set
        {
            _coinsWon = value;
        }
    }

    public string UserName
    {
        get
        {
            return _userName;
        }
        set
        {
            _userName = value;
        }
    }

    public int TotalGamesPlayed
    {
        get
        {
            return _totalGamesPlayed;
        }
        set
        {
            _totalGamesPlayed = value;
        }
    }

    public int TotalGamesWon
    {
        get
        {
            return _totalGamesWon;
        }
        set
        {
            _totalGamesWon = value;
        }
    }

    public int PlayerLevel
    {
        get
        {
            return _playerLevel;
        }
        set
        {
            _playerLevel = value;
        }
    }

    public Achievments UserAchievements
    {
        get
        {
            return _userAchievements;
        }
        set
        {
            _userAchievements = value;
        }
    }

    public int LifeTimePowerPackID
    {
        get
        {
            return _lifeTimePowerPackID;
        }
        set
        {
            _lifeTimePowerPackID = value;
        }
    }

    public InputModes InputMode
    {
        get
        {
            return _inputMode;
        }
        set
        {
            _inputMode = value;
        }
    }

    public Dictionary<string, int> ProfileChangerPowers
    {
        get
        {
            return _profileChangersPowers;
        }
        set
        {
            _profileChangersPowers = value;
        }
    }

    public Dictionary<string, int> GameChangerPowers
    {
        get
        {
            return _gameChangerPowers;
        }
        set
        {
            _gameChangerPowers = value;
        }
    }

    #endregion

    #region Public functions

    /// <summary>
    /// Sets only the name. Coins stay at 0, and achievements and both power dictionaries stay null,
    /// unlike the seeded record GetUserDefaultData builds. Code that increments counts on such a
    /// record needs those filled first.
    /// </summary>
    public static UserData DefaulUserData(string profileName)
    {
        return new UserData()
        {
            UserName = profileName
        };
    }

    #endregion
}
