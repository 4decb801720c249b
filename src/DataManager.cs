/*
 * Singleton that holds the signed-in player's record and exchanges it with a web service through
 * coroutines. On enable it fetches the power-up pack catalogue. GetUserInfo, UpdateData and
 * AddDefaultData start fetch, save or create requests unless the game is played as guest. Every
 * reply is a JSON envelope that MiniJSON reads and that must carry a "status" of "success". The
 * player record itself travels as a Json.NET string in the JSONData field. Results come back only
 * through static events, so callers subscribe before starting a request and store received data
 * themselves.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using MiniJSON;
using Newtonsoft.Json;

public class DataManager : MonoBehaviour
{
    #region Static Variables
    //----------------------------------------------------------
    // Static readonly variables
    //----------------------------------------------------------

    //----------------------------------------------------------
    // Static variables
    //----------------------------------------------------------
    public static DataManager Instance;
    //----------------------------------------------------------
    #endregion

    #region Member Variables

    //----------------------------------------------------------
    // Public readonly variables
    //----------------------------------------------------------

    // Prfoile Changers
    public static List<int> profileChangerPrices = new List<int>() { 15000, 30000, 60000, 120000, 240000};

    /// <summary>
    /// Seven prices, the same count as the game changer entries seeded into new player data.
    /// </summary>
    public static List<int> gameChangerPowerPrices = new List<int>() { 2500, 10000, 2500, 10000, 5000, 2500, 10000 };

    //----------------------------------------------------------
    // Public variables
    //----------------------------------------------------------
    public List<PowerUpPack> powerUpPacks;
    /// <summary>
    /// Awake prepends the scheme, so requests see the complete value only after Awake has run.
    /// </summary>
    internal String URL_PREFIX = "game-services.example/tag_apps/";

    //----------------------------------------------------------
    // Private readonly variables
    //----------------------------------------------------------

    //----------------------------------------------------------
    // Private variables
    //----------------------------------------------------------
    private string _userID;
    private UserData _userData;
    private CoinsStatestics _coinsStatestics;
    private bool _isLifeTimePackReceived;
    private static int _noOfSouls;
    //----------------------------------------------------------

    #endregion

    #region Events

    //----------------------------------------------------------
    // Delegates
    //----------------------------------------------------------
    public delegate void OnUserDataReceived(UserData userData);
    public delegate void OnFailedToGetUserData(string error);
    public delegate void OnUserDataNotFound();
    public delegate void OnUserDataUpdated();
    public delegate void OnDefaulDataAdded();
    public delegate void OnFailToUpdateData();
    public delegate void NetworkErrorOnUpdate(string error);
    public delegate void OnLifeTimePackReceived();
    public delegate void OnUserCoinUpdate(long userCoin);

    //----------------------------------------------------------
    // Declaring Events
    //----------------------------------------------------------
    public static event OnUserDataReceived onUserDataReceived;
    public static event OnFailedToGetUserData onFailedToGetUserData;
    public static event OnUserDataNotFound onUserDataNotFound;
    public static event OnUserDataUpdated onUserDataUpdated;
    public static event OnDefaulDataAdded onDefaulDataAdded;
    public static event OnFailToUpdateData onFailToUpdateData;
    public static event NetworkErrorOnUpdate networkErrorOnUpdate;
    public static event OnLifeTimePackReceived onLifeTimePackReceived;
    public static event OnUserCoinUpdate onUserCoinUpdate;

    #endregion

    #region Get Set Functions

    //----------------------------------------------------------
    // Get Set
    //----------------------------------------------------------
    public string UserID
    {
        get
        {
            return _userID;
        }
        set
        {
            _userID = value;
        }
    }

    public UserData UserData
    {
        get
        {
            return _userData;
        }
        set
        {
            _userData = value;
        }
    }

    public CoinsStatestics CoinsStatestics
    {
        get
        {
            return _coinsStatestics;
        }
        set
        {
            _coinsStatestics = value;
        }
    }

    public bool IsLifeTimePackReceived
    {
        get
        {
            return _isLifeTimePackReceived;
        }
        set
        {
            _isLifeTimePackReceived = value;
        }
    }

    public static int NoOfSouls
    {
        get
        {
            // Kept only in local PlayerPrefs, not in UserData, so this value never goes to the
            // server. A key that was never set reads as 0.
            return PlayerPrefs.GetInt("NoOfSouls");
        }

        set
        {
            PlayerPrefs.SetInt("NoOfSouls", value);
        }
    }
    #endregion

    #region Types

    public enum GameChanger1
    {
        SHIELD,
        DOUBLE_SHIELD,
        BINOCULAR,
        SUPER_BINOCULAR,
        ANTI_GRAVITY,
        INVISIBILITY,
        SUPER_INVISIBILITY,
        NONE
    }



    #endregion

    #region Create & Destroy

    //-----------------------------------------------------------
    // CREATE & DESTROY
    //-----------------------------------------------------------
    void Awake()
    {
        // Awake runs once per instance and before OnEnable, so the scheme is added exactly once
        // and before the first request.
        Instance = this;

        URL_PREFIX = "http://" + URL_PREFIX;
       
    }

    #endregion

    #region Event Raising Functions

    /// <summary>
    /// Broadcasts a coin total to onUserCoinUpdate listeners; nothing is sent to the server.
    /// </summary>
    public static void RaiseOnUserCoinUpdate(long coin)
    {
        if (onUserCoinUpdate != null)
        {
            onUserCoinUpdate(coin);
        }
    }

    #endregion

    #region Unity Functions

    //----------------------------------------------------------
    // Unity Functions
    //----------------------------------------------------------
    void OnEnable()
    {
        // Runs on every enable, so re-enabling fetches the catalogue again and replaces the pack
        // list.
        StartCoroutine(LoadAllLifeTimePacks());
    }

    void OnDisable()
    {

    }

    #endregion

    #region Public Functions

    /// <summary>
    /// Pack IDs count from 1 and map to list index ID - 1, so ID 2 returns powerUpPacks[1]. ID 0
    /// means no lifetime pack and yields a fresh all-zero pack. A non-zero ID needs UserData set
    /// and the pack list loaded.
    /// </summary>
    public PowerUpPack GetCurrentPowerPack()
    {
        if (UserData.LifeTimePowerPackID != 0)
        {
            return powerUpPacks[UserData.LifeTimePowerPackID - 1];
        }
        else
        {
            return new PowerUpPack()
            {
                FlameSize = 0,
                NoOfBombs = 0,
                Speed = 0
            };
        }
    }

    /// <summary>
    /// Same lookup for a given record; here the parameter hides the UserData property.
    /// </summary>
    public PowerUpPack GetCurrentPowerPack(UserData UserData)
    {
        if (UserData.LifeTimePowerPackID != 0)
        {
            return powerUpPacks[UserData.LifeTimePowerPackID - 1];
        }
        else
        {
            return new PowerUpPack()
            {
                FlameSize = 0,
                NoOfBombs = 0,
                Speed = 0
            };
        }
    }

    public void GetUserInfo(string userID)
    {
        // Guests get neither a request nor any event.
        if (!GameManager.Instance.IsPlayAsGuest)
        {
            StartCoroutine(GetUserDetail(userID));
        }

    }

    public void UpdateData()
    {
        if (!GameManager.Instance.IsPlayAsGuest)
        {
            // Sends the whole current record, serialized by Json.NET, under UserID. The result
            // arrives as onUserDataUpdated, onFailToUpdateData or networkErrorOnUpdate.
            StartCoroutine(UpdateUserDetail(GetSerializeUserData(UserData), UserID));
        }
    }

    public void AddDefaultData(string userName)
    {
        if (!GameManager.Instance.IsPlayAsGuest)
        {
            // Local data is replaced before the request, so it holds the defaults even if saving
            // fails.
            Instance.UserData = GetUserDefaultData(userName);
            StartCoroutine(AddDefaultData(GetSerializeUserData(Instance.UserData), UserID));
        }
    }

    private void InitializeDefaultStatestics()
    {
        _coinsStatestics = CoinsStatestics.CreateDefaultStatestics();
    }

    #endregion

    #region IEnumerators

    //-----------------------------------------------------------
    // IENUMERATORS
    //-----------------------------------------------------------
    IEnumerator LoadAllLifeTimePacks()
    {
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Accesstoken", "YOUR_ACCESS_TOKEN");
        headers.Add("Content-Type", "application/x-www-form-urlencoded");

        // Null post data makes this a GET request.
        WWW w = new WWW(URL_PREFIX + "bomberman/user/get_powerup_packs", null, headers);
        yield return w;

        Debug.Log(w.text);
        if (w.error == null)
        {
            var data = MiniJSON.Json.Deserialize(w.text) as Dictionary<string, object>;
            if (data != null && data.ContainsKey("status") && data["status"].ToString().Equals("success"))
            {
                // The list is replaced only on a success status. On any failure the earlier list
                // stays and no event fires.
                powerUpPacks = new List<PowerUpPack>();
                List<object> packs = data["data"] as List<object>;
                foreach (var pack in packs)
                {
                    var packData = pack as Dictionary<string, object>;
                    // Each field is parsed from its string form with int.Parse, which throws on a
                    // non-numeric value.
                    powerUpPacks.Add(new PowerUpPack()
                    {
                        ID = int.Parse(packData["ID"].ToString()),
                        NoOfBombs = int.Parse(packData["NoOfBombs"].ToString()),
                        FlameSize = int.Parse(packData["FlameSize"].ToString()),
                        Speed = int.Parse(packData["Speed"].ToString()),
                        TotalAmount = int.Parse(packData["TotalAmount"].ToString())
                    });
                }
                // The flag is set before the event fires, so handlers and later callers can both
                // check it.
                IsLifeTimePackReceived = true;
                if (onLifeTimePackReceived != null)
                {
                    onLifeTimePackReceived();
                }
            }
        }
    }

    IEnumerator GetUserDetail(string UserID)
    {
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Accesstoken", "YOUR_ACCESS_TOKEN");
        headers.Add("Content-Type", "application/x-www-form-urlencoded");

        WWWForm form = new WWWForm();
        form.AddField("FacebookID", UserID);

        WWW w = new WWW(URL_PREFIX + "bomberman/user/get_details", form.data, headers);
        yield return w;

        if (w.error == null)
        {
            var data = MiniJSON.Json.Deserialize(w.text) as Dictionary<string, object>;
            if (data != null && data.ContainsKey("status") && data["status"].ToString().Equals("success"))
            {
                // A success reply with a "data" dictionary yields the record. A "data" value that
                // is not a dictionary counts as not found. A success reply with no "data" key
                // raises nothing.
                if (data.ContainsKey("data"))
                {
                    var receivedData = data["data"] as Dictionary<string, object>;
                    if (receivedData != null)
                    {
                        if (onUserDataReceived != null)
                        {
                            // The record is a JSON string under JSONData, decoded by Json.NET
                            // rather than MiniJSON. A missing JSONData key throws here.
                            onUserDataReceived(GetDeserializeUserData(receivedData["JSONData"].ToString()));
                        }
                    }
                    else
                    {
                        if (onUserDataNotFound != null)
                        {
                            onUserDataNotFound();
                        }
                    }
                }

            }
            else if (onFailedToGetUserData != null)
            {
                // A reply that is not JSON or lacks a success status is reported with the fixed
                // text "Invalid Request".
                onFailedToGetUserData("Invalid Request");
            }

        }
        else if (onFailedToGetUserData != null)
        {
            // Transport errors pass the WWW error text through unchanged.
            onFailedToGetUserData(w.error);
        }
    }

    /// <summary>
    /// Posts the serialized record with the user ID. Success, a non-success reply and a transport
    /// error each raise a different event.
    /// </summary>
    IEnumerator UpdateUserDetail(string data, string userID)
    {
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Accesstoken", "YOUR_ACCESS_TOKEN");
        headers.Add("Content-Type", "application/x-www-form-urlencoded");

        WWWForm form = new WWWForm();
        form.AddField("FacebookID", userID);
        form.AddField("JSONData", data);

        WWW w = new WWW(URL_PREFIX + "bomberman/user/update_details", form.data, headers);
        yield return w;

        if (w.error == null)
        {
            var resultData = MiniJSON.Json.Deserialize(w.text) as Dictionary<string, object>;

            if (resultData != null && resultData.ContainsKey("status") && resultData["status"].ToString().Equals("success"))
            {
                if (onUserDataUpdated != null)
                {
                    onUserDataUpdated();
                }
            }
            else
            {
                if (onFailToUpdateData != null)
                {
                    onFailToUpdateData();
                }
            }
        }
        else
        {
            if (networkErrorOnUpdate != null)
            {
                networkErrorOnUpdate(w.error);
            }
        }
    }

    /// <summary>
    /// Same request as UpdateUserDetail, to the same update endpoint, but success raises
    /// onDefaulDataAdded so creation can be told apart from later saves. Failures share the update
    /// events.
    /// </summary>
    IEnumerator AddDefaultData(string data, string userID)
    {
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Accesstoken", "YOUR_ACCESS_TOKEN");
        headers.Add("Content-Type", "application/x-www-form-urlencoded");
        WWWForm form = new WWWForm();
        form.AddField("FacebookID", userID);
        form.AddField("JSONData", data);

       
        WWW w = new WWW(URL_PREFIX + "bomberman/user/update_details", form.data, headers);
        yield return w;

        if (w.error == null)
        {
            var resultData = MiniJSON.Json.Deserialize(w.text) as Dictionary<string, object>;

            if (resultData != null && resultData.ContainsKey("status") && resultData["status"].ToString().Equals("success"))
            {
                if (onDefaulDataAdded != null)
                {
                    onDefaulDataAdded();
                }
            }
            else
            {
                if (onFailToUpdateData != null)
                {
                    onFailToUpdateData();
                }
            }
        }
        else
        {
            if (networkErrorOnUpdate != null)
            {
                networkErrorOnUpdate(w.error);
            }
        }

    }

    #endregion

    #region Private Functions

    //-----------------------------------------------------------
    // PRIVATE FUNCTIONS
    //-----------------------------------------------------------

    private string GetSerializeUserData(UserData userData)
    {
        // Json.NET writes public properties, so UserData and its nested Achievments are saved
        // through their getters.
        return JsonConvert.SerializeObject(userData);
    }

    private UserData GetDeserializeUserData(string data)
    {
        return JsonConvert.DeserializeObject<UserData>(data);
    }


    /// <summary>
    /// Seeds every counter at 0: twelve AchievementsType names, three ProfileChanger names and
    /// seven GameChanger names, each taken from enum values 0 up to the count minus one. The record
    /// starts with 1000 coins. The achievement keys seeded here are the ones
    /// UpdateOtherAchievements needs present.
    /// </summary>
    private UserData GetUserDefaultData(string userName)
    {
        Dictionary<string, int> achievementsCollected = new Dictionary<string, int>();
        int num = 12;
        for (int i = 0; i < num; i++)
        {
            achievementsCollected.Add(((AchievementsType)i).ToString(), 0);
        }

        Dictionary<string, int> profileChangerPowers = new Dictionary<string, int>();
        int noOfProfileChangers = 3;
        for (int i = 0; i < noOfProfileChangers; i++)
        {
            profileChangerPowers.Add(((ProfileChanger)i).ToString(), 0);
        }

        Dictionary<string, int> gameChangerPowers = new Dictionary<string, int>();
        int noOfGameChangers = 7;
        for (int i = 0; i < noOfGameChangers; i++)
        {
            gameChangerPowers.Add(((GameChanger)i).ToString(), 0);
        }

        return new UserData()
        {
            UserCoins = 1000,
            UserName = userName,
            UserAchievements = new Achievments(achievementsCollected),
            ProfileChangerPowers = profileChangerPowers,
            GameChangerPowers = gameChangerPowers
        };
    }

    private void OnPlayerDie()
    {
        // Saves the current record through UpdateData, so nothing is sent for guests.
        UpdateData();
    }


    #endregion

}
