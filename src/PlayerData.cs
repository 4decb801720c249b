/*
 * Keeps the signed-in player's identity strings and progress in a lazily created static instance,
 * and saves that progress as JSON in ObscuredPrefs under a fixed key. SetUserData fills the
 * instance from a dictionary, merges progress whose ApiVersion differs from the current one with
 * defaults, then saves it locally. GetCapsuleTypeFromCycle reads GlobalConfig.Instance, so that
 * config must be loaded first.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Security.Cryptography;
using SimpleFirebaseUnity;
using Facebook.Unity;
using Facebook.Unity.Canvas;
using Photon;
using Newtonsoft.Json;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Storage;
using UnityEngine.SceneManagement;


using PhotonHashtable = ExitGames.Client.Photon.Hashtable;
using UnityEngine;
using Random = UnityEngine.Random;

public class PlayerData
{
    /// <summary>
    /// Fixed ObscuredPrefs key under which SavePlayerProgressLocally writes the progress JSON.
    /// </summary>
    private const string KEY = "PLAYER_PROGRESS";

    private static PlayerData _instance;

    private string _guestID;
    private string _fbID;
    private string _gPlusID;
    private string _userName;

    private string _imgUrl = string.Empty;
    private PlayerProgress _playerProgress;

    /// <summary>
    /// Created on first read; assigning null through the setter makes the next read build a fresh,
    /// empty PlayerData.
    /// </summary>
    public static PlayerData Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new PlayerData();
            }

            return _instance;
        }

        set { _instance = value; }
    }

    public string GuestId
    {
        get { return _guestID; }
        set { _guestID = value; }
    }

    public string FBID
    {
        get { return _fbID; }
        set { _fbID = value; }
    }

    public string GPlusID
    {
        get { return _gPlusID; }
        set { _gPlusID = value; }
    }

    public string UserName
    {
        get { return _userName; }
        set { _userName = value; }
    }

    public string ImgUrl
    {
        get
        {
            return _imgUrl;
        }
        set { _imgUrl = value; }
    }
    public PlayerProgress PlayerProgress
    {
        get { return _playerProgress; }
        set { _playerProgress = value; }
    }

    public static void SetUserData(Dictionary<string, object> data)
    {
        // ImgUrl is optional and, when absent, keeps its earlier value; the other keys are
        // required, and a missing one throws KeyNotFoundException.
        if (data.ContainsKey("ImgUrl"))
        {
            Instance.ImgUrl = data["ImgUrl"].ToString();
        }

        Instance.FBID = data["FBID"].ToString();
        Instance.GPlusID = data["GPlusID"].ToString();
        Instance.GuestId = data["GuestID"].ToString();
        Instance.UserName = data["UserName"].ToString();
        Instance.PlayerProgress = JsonConvert.DeserializeObject<PlayerProgress>(data["PlayerProgress"].ToString());

        // Progress stored under another API version is merged with fresh defaults and
        // FirebaseManager.UpdatePlayerData is called, all before the local save below, so the
        // merged progress is what gets saved.
        if (Instance.PlayerProgress.ApiVersion != global::PlayerProgress.API_VERSION)
        {
            Debug.Log("data version:" + Instance.PlayerProgress.ApiVersion + " required version:" + global::PlayerProgress.API_VERSION + " missmatch so mearging data");
            Instance.PlayerProgress = global::PlayerProgress.MergePlayerProgress(Instance.PlayerProgress, global::PlayerProgress.GetDefaultPlayerProgress(false));
            FirebaseManager.Instance.UpdatePlayerData();
        }
      
        SavePlayerProgressLocally();
    }

    public static void SavePlayerProgressLocally()
    {
        ObscuredPrefs.SetString(KEY, JsonConvert.SerializeObject(Instance.PlayerProgress));
    }

    public static CapsuleType GetCapsuleTypeFromCycle()
    {
       // ChestCycleIndex must lie within CapsuleRewardCycle: with the default config's two
       // entries, index 1 gives LEVEL_CAPSULE_2 and index 2 throws ArgumentOutOfRangeException.
       return GlobalConfig.Instance.CapsuleRewardCycle[Instance.PlayerProgress.ChestCycleIndex];
    }
    public static void IncreaseVersion()
    {
        // The bumped Version is written to ObscuredPrefs at once, so the local copy never lags
        // behind it.
        Instance.PlayerProgress.Version++;
        SavePlayerProgressLocally();
    }

}
