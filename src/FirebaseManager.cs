/*
 * Connects a Unity game to a Firebase Realtime Database through SimpleFirebaseUnity: it creates,
 * looks up, updates and deletes player records under the Players node, fetches the global config
 * and zone list, and reads a server timestamp that it then advances locally. The first instance to
 * wake becomes the static Instance, builds the root database handle and subscribes shared logging
 * handlers. Of those handlers, the push handlers also turn a push under Players into a stored
 * player key. Writes and key-based reads address a player through PlayerUniqueKey, which persists
 * in ObscuredPrefs, so a successful add or a lookup through the first GetUser overload must set it
 * first. Results reach the rest of the game through the static events, which the Raise methods
 * fire only when subscribed and ClearDelegates empties.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using System.Collections.Generic;
using SimpleFirebaseUnity;
using System;
using System.Security.Cryptography;
using SimpleFirebaseUnity.MiniJSON;
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;

public class FirebaseManager : MonoBehaviour
{
    /// <summary>
    /// Set only by the first instance's Awake; any later instance leaves it unchanged and registers
    /// no handlers.
    /// </summary>
    public static FirebaseManager Instance;
    public GlobalConfig globalConfig;
    /// <summary>
    /// Server-derived clock: assigned from the timestamp reply in OnServerTimeStampReceived and
    /// then advanced by CurrentTimerThread; it keeps its default value until a reply arrives.
    /// </summary>
    public static System.DateTime currentDateTime;

    /// <summary>
    /// Root child holding one record per player, keyed by the ID Firebase generates on push; the
    /// push handlers compare sender keys against it.
    /// </summary>
    private const string PLAYER_DATA_ROOT = "Players";

    /// <summary>
    /// Root handle created in Init; every request in this class builds its node from it, so it must
    /// exist before any public method runs.
    /// </summary>
    private Firebase firebase;

    #region Delegates and Events
    /// <summary>
    /// Each event below reports one request outcome; all are static, so subscribers stay attached
    /// across scenes until they unsubscribe or ClearDelegates runs.
    /// </summary>
    public delegate void OnServerTimeStamp(DateTime dateTime);
    public static event OnServerTimeStamp onServerTimeStamp;

    public delegate void OnServerTimeStampFailed();
    public static event OnServerTimeStampFailed onServerTimeStampFailed;

    public delegate void OnZoneDataReceived(List<Zone> zones);
    public static event OnZoneDataReceived onZoneDataReceived;

    public delegate void OnGlobalConfigReceived(string globalConfigJson);
    public static event OnGlobalConfigReceived onGlobalConfigReceived;

    public delegate void OnGlobalConfigFailed();
    public static event OnGlobalConfigFailed onGlobalConfigFailed;

    public delegate void OnUserAddSuccess();
    public static event OnUserAddSuccess onUserAddSuccess;

    public delegate void OnUserAddFail();
    public static event OnUserAddFail onUserAddFail;

    public delegate void OnUserGetSuccess();
    public static event OnUserGetSuccess onUserGetSuccess;

    public delegate void OnUserGetFail();
    public static event OnUserGetFail onUserGetFail;
    #endregion

    /// <summary>
    /// Init runs before AddCallbacks because the handlers are attached to the handle Init creates.
    /// </summary>
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;

            Init();
            AddCallbacks();
        }
    }

    void Init()
    {
        firebase = Firebase.CreateNew("game-backend.example", "YOUR_FIREBASE_SECRET");
    }

    /// <summary>
    /// Subscribes root-level handlers for all five request kinds; nodes made with Child(path, true)
    /// pick them up too, which is why the push handlers filter by sender key.
    /// </summary>
    void AddCallbacks()
    {
        firebase.OnGetSuccess += GetOKHandler;
        firebase.OnGetFailed += GetFailHandler;
        firebase.OnSetSuccess += SetOKHandler;
        firebase.OnSetFailed += SetFailHandler;
        firebase.OnUpdateSuccess += UpdateOKHandler;
        firebase.OnUpdateFailed += UpdateFailHandler;
        firebase.OnPushSuccess += PushOKHandler;
        firebase.OnPushFailed += PushFailHandler;
        firebase.OnDeleteSuccess += DelOKHandler;
        firebase.OnDeleteFailed += DelFailHandler;
    }

    /// <summary>
    /// Must remove exactly the handler set AddCallbacks added, or those handlers stay attached to
    /// the root handle.
    /// </summary>
    void RemoveCallbacks()
    {
        firebase.OnGetSuccess -= GetOKHandler;
        firebase.OnGetFailed -= GetFailHandler;
        firebase.OnSetSuccess -= SetOKHandler;
        firebase.OnSetFailed -= SetFailHandler;
        firebase.OnUpdateSuccess -= UpdateOKHandler;
        firebase.OnUpdateFailed -= UpdateFailHandler;
        firebase.OnPushSuccess -= PushOKHandler;
        firebase.OnPushFailed -= PushFailHandler;
        firebase.OnDeleteSuccess -= DelOKHandler;
        firebase.OnDeleteFailed -= DelFailHandler;
    }

    /// <summary>
    /// Handler Tests attaches to lastUpdate; the value is a Firebase server timestamp in
    /// milliseconds, converted to a DateTime for logging only.
    /// </summary>
    private void GetTimeStamp(Firebase sender, DataSnapshot snapshot)
    {
        long ts = snapshot.Value<long>();
        DateTime dt = Firebase.TimeStampToDateTime(ts);

        DoDebug("[OK] Get on timestamp key: <" + sender.FullKey + ">");
        DoDebug("Date: " + ts + " --> " + dt);
    }

    #region Add/Update/Delete Player To/From Servers

    /// <summary>
    /// Chooses which of the three ID fields, FBID, GPlusID or GuestID, a social ID is written to or
    /// matched on; NONE matches no switch case in this class.
    /// </summary>
    public enum PlayerLoginType
    {
        NONE,
        G_PLUS,
        FACEBOOK,
        GUEST
    }

    #region Add Player To Database

    /// <summary>
    /// Pushes a new record under Players with socialID in the field chosen by loginType and the
    /// other two blank, so GetUser can later match on that field; for NONE no ID field is written.
    /// PlayerProgress is stored as the JSON string the caller passes, not as a nested object. The
    /// generated key is not returned here; PushOKHandler stores it in PlayerUniqueKey and raises
    /// the add events.
    /// </summary>
    public void AddNewUser(string socialID, string name, string playerProgress, PlayerLoginType loginType)
    {
        Dictionary<string, object> content = new Dictionary<string, object>();

        switch (loginType)
        {
            case PlayerLoginType.FACEBOOK:
                content.Add("FBID", socialID);
                content.Add("GPlusID", string.Empty);
                content.Add("GuestID", string.Empty);
                break;
            case PlayerLoginType.G_PLUS:
                content.Add("FBID", string.Empty);
                content.Add("GPlusID", socialID);
                content.Add("GuestID", string.Empty);
                break;
            case PlayerLoginType.GUEST:
                content.Add("FBID", string.Empty);
                content.Add("GPlusID", string.Empty);
                content.Add("GuestID", socialID);
                break;
        }

        content.Add("UserName", name);
        content.Add("ImgUrl", string.Empty);
        // Recorded as UTC time formatted as text in the current culture, not as a numeric
        // timestamp.
        content.Add("AddedDateTime", System.DateTime.UtcNow.ToString());

        content.Add("PlayerProgress", playerProgress);

        FirebaseQueue fireBaseQueue = new FirebaseQueue(true);
        // The child is made with true so the root push handlers see the result; that is how the
        // generated key gets back into PlayerUniqueKey.
        fireBaseQueue.AddQueuePush(firebase.Child(PLAYER_DATA_ROOT, true),
        content, FirebaseParam.Empty.PrintPretty());
    } 
    #endregion

    #region Get Player To Database

    /// <summary>
    /// Queries Players for records whose ID field for loginType equals socialId. Exactly one match
    /// loads that record into PlayerData, stores its key and raises get-success. Zero or several
    /// matches, or a null key list, clear PlayerUniqueKey and raise get-fail. A request error
    /// raises get-fail without touching the stored key. For NONE no query is sent and no event
    /// fires.
    /// </summary>
    public void GetUser(string socialId, PlayerLoginType loginType)
    {
        // Made with false, so this lookup is handled by the lambdas attached below rather than by
        // the root handlers.
        Firebase playersNode = firebase.Child(PLAYER_DATA_ROOT, false);
        playersNode.OnGetSuccess += (Firebase sender, DataSnapshot snapshot) => {

            DoDebug("[OK] Get from key: <" + sender.FullKey + ">");
            DoDebug("[OK] Raw Json: " + snapshot.RawJson);

            // An orderBy/equalTo query returns an object keyed by each matching record's generated
            // key, so keys counts matches; with one match, keys is [k] and dict[k] holds that
            // player's fields.
            Dictionary<string, object> dict = snapshot.Value<Dictionary<string, object>>();
            List<string> keys = snapshot.Keys;

            if (keys != null)
            {


                // Requiring exactly one match keeps an ID that appears in two records from loading
                // either of them.
                if (keys.Count == 1)
                {
                    PlayerUniqueKey = keys[0];
                    Dictionary<string, object> playerData = dict[PlayerUniqueKey] as Dictionary<string, object>;
                    PlayerData.SetUserData(playerData);
                    RaiseOnUserGetSuccess();
                }
                else
                {
                    Debug.Log("1 Hello 2");
                    ClearPlayerKeyOnGetFailed();
                }
            }
            else
            {
                Debug.Log("1 Hello 3");
                ClearPlayerKeyOnGetFailed();
            }
        };

        playersNode.OnGetFailed += (sender, error) => {
            Debug.Log("1 Hello 4");
            RaiseOnUserGetFail();
        };

        // Each field name must be the one AddNewUser wrote for the same loginType, or no record
        // can match.
        switch (loginType)
        {
            case PlayerLoginType.FACEBOOK:
                playersNode.GetValue(FirebaseParam.Empty.OrderByChild("FBID").EqualTo(socialId));
                break;
            case PlayerLoginType.G_PLUS:
                playersNode.GetValue(FirebaseParam.Empty.OrderByChild("GPlusID").EqualTo(socialId));
                break;
            case PlayerLoginType.GUEST:
                playersNode.GetValue(FirebaseParam.Empty.OrderByChild("GuestID").EqualTo(socialId));
                break;
        }
    }

    /// <summary>
    /// Reads the record at the stored PlayerUniqueKey directly instead of querying by social ID.
    /// More than one child counts as a player record, since AddNewUser writes seven fields. A null
    /// key list or a single child clears the stored key and raises get-fail; a request error raises
    /// get-fail and keeps the key. PlayerUniqueKey must be set first, because an empty key makes
    /// the path the Players node itself.
    /// </summary>
    public void GetPlayerByKey()
    {
        Firebase playerNode = firebase.Child("Players/" + PlayerUniqueKey, false);
        playerNode.OnGetSuccess += (Firebase sender, DataSnapshot snapshot) =>
        {

            DoDebug("[OK] Get from key: <" + sender.FullKey + ">");

            if (snapshot.Keys != null)
            {
                if (snapshot.Keys.Count > 1)
                {
                    PlayerData.SetUserData(snapshot.Value<Dictionary<string, object>>());
                    RaiseOnUserGetSuccess();
                }
                else
                {
                    Debug.Log("Hello 2");
                    ClearPlayerKeyOnGetFailed();
                }
            }
            else
            {
                Debug.Log("Hello 3");
                ClearPlayerKeyOnGetFailed();
            }
        };

        playerNode.OnGetFailed += (sender, error) => {
            Debug.Log("Hello 4");
            RaiseOnUserGetFail();
        };

        playerNode.GetValue(FirebaseParam.Empty.PrintPretty());        
    }

    /// <summary>
    /// Runs the same query as the other GetUser overload but reports through callback instead of
    /// shared state. It passes (key, record) on exactly one match, and (empty string, null) on no
    /// match, several matches or a request error. It leaves PlayerUniqueKey and PlayerData
    /// unchanged and fires no events.
    /// </summary>
    public void GetUser(string socialId, PlayerLoginType loginType, System.Action<string, Dictionary<string, object>> callback)
    {
        Firebase playersNode = firebase.Child(PLAYER_DATA_ROOT, false);
        playersNode.OnGetSuccess += (Firebase sender, DataSnapshot snapshot) => {

            DoDebug("[OK] Get from key: <" + sender.FullKey + ">");
            DoDebug("[OK] Raw Json: " + snapshot.RawJson);

            Dictionary<string, object> dict = snapshot.Value<Dictionary<string, object>>();
            List<string> keys = snapshot.Keys;
            if (keys != null)
            {
                if (keys.Count == 1)
                {
                    string uniqueKey = keys[0];
                    Dictionary<string, object> playerData = dict[uniqueKey] as Dictionary<string, object>;
                    callback(uniqueKey, playerData);
                }
                else
                {
                    Debug.Log("1 Hello 2");
                    callback(string.Empty, null);                 
                }
            }
            else
            {
                Debug.Log("1 Hello 3");
                callback(string.Empty, null);
            }
        };

        playersNode.OnGetFailed += (sender, error) => {
            Debug.Log("1 Hello 4 " + error);
            callback(string.Empty, null);
        };

        // For NONE no request is sent, so callback is never invoked.
        switch (loginType)
        {
            case PlayerLoginType.FACEBOOK:
                playersNode.GetValue(FirebaseParam.Empty.OrderByChild("FBID").EqualTo(socialId));
                break;
            case PlayerLoginType.G_PLUS:
                playersNode.GetValue(FirebaseParam.Empty.OrderByChild("GPlusID").EqualTo(socialId));
                break;
            case PlayerLoginType.GUEST:
                playersNode.GetValue(FirebaseParam.Empty.OrderByChild("GuestID").EqualTo(socialId));
                break;
        }
    }
    #endregion

    #region Update Player Data

    /// <summary>
    /// Bumps the version, then sends only PlayerProgress, serialized to a JSON string as AddNewUser
    /// stores it; an update merges fields, so the record's IDs, name and image stay as they are.
    /// PlayerUniqueKey must be set, or the path becomes the Players node itself.
    /// </summary>
    public void UpdatePlayerData()
    {
        FirebaseQueue fireBaseQueue = new FirebaseQueue(true);        

        PlayerData.IncreaseVersion();
        
        Dictionary<string, object> content = new Dictionary<string, object>();
        content.Add("PlayerProgress", JsonConvert.SerializeObject(PlayerData.Instance.PlayerProgress));

        fireBaseQueue.AddQueueUpdate(firebase.Child("Players/" + PlayerUniqueKey, true),
        content, FirebaseParam.Empty.PrintPretty());
    }

    /// <summary>
    /// Writes the new ID for loginType and, for Google and Facebook, also the display name and
    /// image URL; a guest change updates only GuestID. For NONE the content stays empty, yet the
    /// version is still increased and the update still queued.
    /// </summary>
    public void UpdatePlayerInfo(PlayerLoginType loginType, string newId, string newName, string url)
    {
        FirebaseQueue fireBaseQueue = new FirebaseQueue(true);

        Dictionary<string, object> content = new Dictionary<string, object>();
        switch (loginType)
        {
            case PlayerLoginType.G_PLUS:
                content.Add("GPlusID", newId);
                content.Add("UserName", newName);
                content.Add("ImgUrl", url);
                break;
            case PlayerLoginType.FACEBOOK:
                content.Add("FBID", newId);
                content.Add("UserName", newName);
                content.Add("ImgUrl", url);
                break;
            case PlayerLoginType.GUEST:
                content.Add("GuestID", newId);
                break;
        }

        PlayerData.IncreaseVersion();

        fireBaseQueue.AddQueueUpdate(firebase.Child("Players/" + PlayerUniqueKey, true),
        content, FirebaseParam.Empty.PrintPretty());
    }

    /// <summary>
    /// Blanks the one ID field for loginType so GetUser no longer matches this record through it,
    /// while the other IDs stay in place; the field is kept with an empty value rather than
    /// removed.
    /// </summary>
    public void ClearPlayerId(PlayerLoginType loginType)
    {
        FirebaseQueue fireBaseQueue = new FirebaseQueue(true);

        Dictionary<string, object> content = new Dictionary<string, object>();
        switch (loginType)
        {
            case PlayerLoginType.G_PLUS:
                content.Add("GPlusID", string.Empty);
                break;
            case PlayerLoginType.FACEBOOK:
                content.Add("FBID", string.Empty);
                break;
            case PlayerLoginType.GUEST:
                content.Add("GuestID", string.Empty);
                break;
        }
                
        PlayerData.IncreaseVersion();

        fireBaseQueue.AddQueueUpdate(firebase.Child("Players/" + PlayerUniqueKey, true),
        content, FirebaseParam.Empty.PrintPretty());
    }

    #endregion

    #region Delete Player From Database

    /// <summary>
    /// Deletes the record under the given key, which need not be the stored PlayerUniqueKey; key
    /// must be non-empty, since an empty one makes the path Players itself.
    /// </summary>
    public void DeletePlayerNode(string key)
    {
        FirebaseQueue fireBaseQueue = new FirebaseQueue(true);

        fireBaseQueue.AddQueueDelete(firebase.Child("Players/" + key, true), FirebaseParam.Empty.PrintPretty());
    } 
    #endregion

    #endregion

    /// <summary>
    /// Hashes the local time text and formats the 32-bit hash as lowercase hex, so the result has
    /// at most eight characters and a negative hash prints in two's complement, e.g. -1 gives
    /// ffffffff. Calls made while the time text is unchanged, such as two within one second under
    /// the default format, return the same ID.
    /// </summary>
    public static string GenerateUniqueId()
    {
        return DateTime.Now.ToString().GetHashCode().ToString("x");
    }

    /// <summary>
    /// Generated key of the current player's record, persisted in ObscuredPrefs so it survives
    /// restarts. The getter returns an empty string when the key was never set; setting an empty
    /// string stores an empty value rather than deleting the entry. Each get and set logs the value
    /// with a stack trace.
    /// </summary>
    public static string PlayerUniqueKey
    {
        get
        {
            if (ObscuredPrefs.HasKey("PLAYER_UNIQUE_KEY"))
            {
                Debug.Log("Unique Key Is Get : " + ObscuredPrefs.GetString("PLAYER_UNIQUE_KEY") + "Trace  : " + UnityEngine.StackTraceUtility.ExtractStackTrace());
                return ObscuredPrefs.GetString("PLAYER_UNIQUE_KEY");
            }
            else
            {               
                return string.Empty;
            }
        }
        set
        {
            Debug.Log("Unique Key Is Set : " + value + "Trace  : " + UnityEngine.StackTraceUtility.ExtractStackTrace());
            ObscuredPrefs.SetString("PLAYER_UNIQUE_KEY", value);
        }
    }

    /// <summary>
    /// Forgets the stored key before raising get-fail, so listeners of that event already see it
    /// empty.
    /// </summary>
    private void ClearPlayerKeyOnGetFailed()
    {
        PlayerUniqueKey = string.Empty;

        RaiseOnUserGetFail();
    }

    /// <summary>
    /// Builds a sample player in memory and adds it as a Facebook login through AddNewUser, so
    /// PushOKHandler then stores its generated key as PlayerUniqueKey just as a real sign-up would.
    /// </summary>
    void AddTestUser()
    {
        PlayerData playerTestData = new PlayerData();
        playerTestData.FBID = "0509";
        playerTestData.GPlusID = string.Empty;
        playerTestData.GuestId = string.Empty;
        playerTestData.PlayerProgress = new PlayerProgress()
        {
            XP = 10,
            Coins = 10,
            PlayerLevel = 1,
            Skulls = 10,
            Souls = 10,
            TotalGamesPlayed = 10,
            PlayerCapsuleData = new PlayerCapsuleData()
            {
                PlayerCurrentCapsules = new List<PlayerCapsule>()
                {
                    new PlayerCapsule() { CapsuleType = CapsuleType.FREE_CAPSULE, CapsuleStatus = CapsuleStatus.LOCKED, OpenTime = System.DateTime.UtcNow, CapsuleSlot = 1}
                }
            },
            XMans = new List<XManData>()
            {
                new XManData(){PlayerType = PlayerType.BIG_BOMB, IsUnlocked = true, Instances = 2, SpeedLevel = 1, NoOfBombLevel = 1, FlameSizeLevel = 1 }
            }
        };


        var documentContent = new Dictionary<string, object>();
        documentContent = JsonConvert.DeserializeObject<Dictionary<string, object>>(JsonConvert.SerializeObject(playerTestData));
       

        AddNewUser("0509", "TestPlayer", JsonConvert.SerializeObject(playerTestData.PlayerProgress), PlayerLoginType.FACEBOOK);
    }

    /// <summary>
    /// Demonstration sequence: starts an observer on lastUpdate, queues writes and reads, issues
    /// direct requests, then deletes the temporary nodes and stops the observer. The 15 second
    /// waits give outstanding requests time to finish before the next batch. Its first queued set
    /// writes GetSampleScoreBoard at the root, replacing everything stored there, Players included.
    /// </summary>
    IEnumerator Tests()
    {
        Firebase temporary = firebase.Child("temporary", true);
        Firebase lastUpdate = firebase.Child("lastUpdate", false);

        lastUpdate.OnGetSuccess += GetTimeStamp;

        // OnChange delivers the new lastUpdate value, which the handler below reads as a long.
        FirebaseObserver observer = new FirebaseObserver(lastUpdate, 1);
        observer.OnChange += (Firebase sender, DataSnapshot snapshot) =>
        {
            DoDebug("[OBSERVER] Last updated changed to: " + snapshot.Value<long>());
        };
        observer.Start();
        DoDebug("[OBSERVER] FirebaseObserver on " + lastUpdate.FullKey + " started!");

        DoDebug("Firebase endpoint: " + firebase.Endpoint);
        DoDebug("Firebase key: " + firebase.Key);
        DoDebug("Firebase fullKey: " + firebase.FullKey);
        DoDebug("Firebase child key: " + temporary.Key);
        DoDebug("Firebase child fullKey: " + temporary.FullKey);

        yield return null;



        // Added in this order so the set, push and timestamp writes come before the reads that
        // follow them.
        FirebaseQueue firebaseQueue = new FirebaseQueue(true);
        firebaseQueue.AddQueueSet(firebase, GetSampleScoreBoard(), FirebaseParam.Empty.PrintSilent());
        firebaseQueue.AddQueuePush(firebase.Child("broadcasts", true), "{ \"name\": \"simple-firebase-csharp\", \"message\": \"awesome!\"}", true);
        firebaseQueue.AddQueueSetTimeStamp(firebase, "lastUpdate");
        firebaseQueue.AddQueueGet(firebase, "print=pretty");
        firebaseQueue.AddQueueUpdate(firebase.Child("layout", true), "{\"x\": 5.8, \"y\":-94}", true);
        firebaseQueue.AddQueueGet(firebase.Child("layout", true), string.Empty);
        firebaseQueue.AddQueueGet(lastUpdate, string.Empty);

        DoDebug("[WARNING] There is one invalid request below which will gives error, only for example on error handling.");
        firebaseQueue.AddQueueGet(firebase, FirebaseParam.Empty.LimitToLast(-1));

        DoDebug("==== Wait for seconds 15f ======");
        yield return new WaitForSeconds(15f);
        DoDebug("==== Wait over... ====");

        // Sent directly rather than through the queue, so these are not ordered after the queued
        // requests above.
        firebase.Child("broadcasts", true).Push("{ \"name\": \"tester\", \"message\": \"hope it runs well...\"}", true);
        firebase.GetValue(FirebaseParam.Empty.OrderByKey().LimitToFirst(2));
        temporary.GetValue(string.Empty);
        firebase.GetValue(FirebaseParam.Empty.OrderByKey().LimitToLast(2));
        temporary.GetValue(string.Empty);
        firebase.Child("scores", true).GetValue(FirebaseParam.Empty.OrderByChild("rating").LimitToFirst(2));
        // Rules replies go to the two dedicated handlers, not to the root get handlers.
        firebase.GetRules(GetRulesOKHandler, GetRulesFailHandler);

        yield return null;

        DoDebug("==== Wait for seconds 15f ======");
        yield return new WaitForSeconds(15f);
        DoDebug("==== Wait over... ====");

        firebaseQueue.AddQueueGet(firebase, string.Empty);
        firebaseQueue.AddQueueDelete(temporary, string.Empty);
        DoDebug("'broadcasts' node is deleted silently.");
        // Made with false, unlike temporary, so the root delete handlers are not attached to this
        // node.
        firebaseQueue.AddQueueDelete(firebase.Child("broadcasts", false), string.Empty);
        firebaseQueue.AddQueueGet(firebase, string.Empty);

        yield return null;

        DoDebug("==== Wait for seconds 15f ======");
        yield return new WaitForSeconds(15f);
        DoDebug("==== Wait over... ====");

        observer.Stop();
        DoDebug("[OBSERVER] FirebaseObserver on " + lastUpdate.FullKey + " stopped!");
    }

    /// <summary>
    /// Builds the object Tests writes at the root: three entries p1 to p3 under scores, a layout
    /// object parsed with MiniJSON, a flag, and a temporary string that Tests later deletes.
    /// </summary>
    Dictionary<string, object> GetSampleScoreBoard()
    {
        Dictionary<string, object> dict = new Dictionary<string, object>();
        Dictionary<string, object> scores = new Dictionary<string, object>();
        Dictionary<string, object> p1 = new Dictionary<string, object>();
        Dictionary<string, object> p2 = new Dictionary<string, object>();
        Dictionary<string, object> p3 = new Dictionary<string, object>();

        p1.Add("name", "simple");
        p1.Add("score", 80);
        p2.Add("name", "firebase");
        p2.Add("score", 100);
        p3.Add("name", "csharp");
        p3.Add("score", 60);

        scores.Add("p1", p1);
        scores.Add("p2", p2);
        scores.Add("p3", p3);

        dict.Add("scores", scores);
        dict.Add("layout", Json.Deserialize("{\"x\": 0, \"y\":10}") as Dictionary<string, object>);
        dict.Add("resizable", true);
        dict.Add("temporary", "will be deleted later");

        return dict;
    }

    /// <summary>
    /// Root get handler: logs each top-level key with its value's ToString text, so nested objects
    /// are not expanded.
    /// </summary>
    void GetOKHandler(Firebase sender, DataSnapshot snapshot)
    {
        DoDebug("[OK] Get from key: <" + sender.FullKey + ">");
        DoDebug("[OK] Raw Json: " + snapshot.RawJson);

        Dictionary<string, object> dict = snapshot.Value<Dictionary<string, object>>();
        List<string> keys = snapshot.Keys;

        if (keys != null)
        {
            foreach (string key in keys)
            {
                DoDebug(key + " = " + dict[key].ToString());
            }
        }
    }

    /// <summary>
    /// The fail handlers log the message together with the error status cast to its number.
    /// </summary>
    void GetFailHandler(Firebase sender, FirebaseError err)
    {
        DoDebug("[ERR] Get from key: <" + sender.FullKey + ">,  " + err.Message + " (" + (int)err.Status + ")");
    }

    void SetOKHandler(Firebase sender, DataSnapshot snapshot)
    {
        DoDebug("[OK] Set from key: <" + sender.FullKey + ">");
    }

    void SetFailHandler(Firebase sender, FirebaseError err)
    {
        DoDebug("[ERR] Set from key: <" + sender.FullKey + ">, " + err.Message + " (" + (int)err.Status + ")");
    }

    void UpdateOKHandler(Firebase sender, DataSnapshot snapshot)
    {
        DoDebug("[OK] Update from key: <" + sender.FullKey + ">");
    }

    void UpdateFailHandler(Firebase sender, FirebaseError err)
    {
        DoDebug("[ERR] Update from key: <" + sender.FullKey + ">, " + err.Message + " (" + (int)err.Status + ")");
    }

    void DelOKHandler(Firebase sender, DataSnapshot snapshot)
    {
        DoDebug("[OK] Del from key: <" + sender.FullKey + ">");
    }

    void DelFailHandler(Firebase sender, FirebaseError err)
    {
        DoDebug("[ERR] Del from key: <" + sender.FullKey + ">, " + err.Message + " (" + (int)err.Status + ")");
    }

    /// <summary>
    /// Root push handler, also attached to children made with true. A Firebase push reply is an
    /// object whose name field holds the generated key; it becomes PlayerUniqueKey before
    /// add-success fires, so listeners can already use it.
    /// </summary>
    void PushOKHandler(Firebase sender, DataSnapshot snapshot)
    {
        DoDebug("[OK] Push from key: <" + sender.FullKey + ">");
        if (sender.FullKey != PLAYER_DATA_ROOT)
            return; // children of other nodes inherit this handler; only a push to Players adds a player

        Dictionary<string, object> dict = snapshot.Value<Dictionary<string, object>>();

        if (dict != null)
        {
            PlayerUniqueKey = dict["name"].ToString();
            RaiseOnUserAddSuccess();
        }
        else
        {
            RaiseOnUserAddFail();
        }
    }

    /// <summary>
    /// Only a failed push to Players counts as a failed player add; failed pushes elsewhere are
    /// only logged.
    /// </summary>
    void PushFailHandler(Firebase sender, FirebaseError err)
    {
        DoDebug("[ERR] Push from key: <" + sender.FullKey + ">, " + err.Message + " (" + (int)err.Status + ")");
        if (sender.FullKey == PLAYER_DATA_ROOT)
            RaiseOnUserAddFail();
    }

    /// <summary>
    /// Only the GetRules call in Tests uses these two handlers.
    /// </summary>
    void GetRulesOKHandler(Firebase sender, DataSnapshot snapshot)
    {
        DoDebug("[OK] GetRules");
        DoDebug("[OK] Raw Json: " + snapshot.RawJson);
    }

    void GetRulesFailHandler(Firebase sender, FirebaseError err)
    {
        DoDebug("[ERR] GetRules,  " + err.Message + " (" + (int)err.Status + ")");
    }

    void DoDebug(string str)
    {
        Debug.Log(str);
    }

    /// <summary>
    /// Pushes a fixed sample record under Users, a node and field naming (FB_ID, GPLUS_ID,
    /// GUEST_ID) different from the Players records the rest of the class uses; its sender key is
    /// not Players, so PushOKHandler only logs it.
    /// </summary>
    public void CreateNewUser()
    {
        Dictionary<string, object> content = new Dictionary<string, object>();
        content.Add("FB_ID", "ABC");
        content.Add("GPLUS_ID", "ABC");
        content.Add("GUEST_ID", "ABC");
        content.Add("CONTENT", "ABC");

        FirebaseQueue fireBaseQueue = new FirebaseQueue(true);
        fireBaseQueue.AddQueuePush(firebase.Child("Users", true),
        content, FirebaseParam.Empty.PrintPretty());
    }
    /// <summary>
    /// Serializes the default GlobalConfig with Newtonsoft and logs the resulting JSON.
    /// </summary>
    public void CreateTest()
    {


        Dictionary<string, object> content = new Dictionary<string, object>();
        string data = JsonConvert.SerializeObject(GlobalConfig.GetDefaultConfig());
        content.Add("GlobalConfig", data);
        Debug.Log(data);
    }

    /// <summary>
    /// Pushes one entry under CapsuleData mapping the given player ID to the default GlobalConfig
    /// as a JSON string. A push adds a new generated child on every call, so repeated calls for the
    /// same ID add entries instead of replacing one. The sender key is CapsuleData, so
    /// PushOKHandler only logs the result.
    /// </summary>
    public void AddPlayerCapsuleData(string playerFireBaseID)
    {
        Dictionary<string, object> content = new Dictionary<string, object>();
        string data = JsonConvert.SerializeObject(GlobalConfig.GetDefaultConfig());
        content.Add(playerFireBaseID, data);
        Debug.Log(data);

        FirebaseQueue fireBaseQueue = new FirebaseQueue(true);
        fireBaseQueue.AddQueuePush(firebase.Child("CapsuleData", true),
        content, FirebaseParam.Empty.PrintPretty());
    }

    /// <summary>
    /// Reads GlobalConfig, deserializes its raw JSON into GlobalConfig and logs the capsule count;
    /// no failure handler is attached.
    /// </summary>
    public void FetchTest()
    {
        Firebase configNode = firebase.Child("GlobalConfig", false);
        configNode.OnGetSuccess += (Firebase sender, DataSnapshot snapshot) => {

            DoDebug("[OK] Get from key: <" + sender.FullKey + ">");
            DoDebug("[OK] Raw Json: " + snapshot.RawJson);

            GlobalConfig config = JsonConvert.DeserializeObject<GlobalConfig>(snapshot.RawJson);
            Debug.Log("Confg Size : " + config.CapsuleData.Capsules.Count);
        };

        configNode.GetValue(FirebaseParam.Empty);
    }

    /// <summary>
    /// Fetches Zones and hands the parsed list to onZoneDataReceived; with no OnGetFailed handler
    /// here, a failed request raises no zone event.
    /// </summary>
    public void FetchZoneGata()
    {
        Firebase zonesNode = firebase.Child("Zones", false);
        zonesNode.OnGetSuccess += (Firebase sender, DataSnapshot snapshot) => {
            RaiseOnZoneDataReceived(Zone.ParseJsonToZoneList(snapshot.RawJson));
        };

        zonesNode.GetValue(FirebaseParam.Empty);
    }

    /// <summary>
    /// Queries Users for records whose FB_ID equals a fixed value; the reply is only logged.
    /// </summary>
    public void GetUser()
    {
        Firebase usersNode = firebase.Child("Users", false);
        usersNode.OnGetSuccess += (Firebase sender, DataSnapshot snapshot) => {

            DoDebug("[OK] Get from key: <" + sender.FullKey + ">");
            DoDebug("[OK] Raw Json: " + snapshot.RawJson);

            Dictionary<string, object> dict = snapshot.Value<Dictionary<string, object>>();
            List<string> keys = snapshot.Keys;
        };

        usersNode.GetValue(FirebaseParam.Empty.OrderByChild("FB_ID").EqualTo("ABCD"));
    }

    /// <summary>
    /// Merges a single CONTENT field into one fixed Users record.
    /// </summary>
    public void UpdateFireBase()
    {
        FirebaseQueue fireBaseQueue = new FirebaseQueue(true);

        Dictionary<string, object> content = new Dictionary<string, object>();
        content.Add("CONTENT", "REWrafzs");

        fireBaseQueue.AddQueueUpdate(firebase.Child("Users/-KT8M3OkkQECzKXEUZZz", true),
        content, FirebaseParam.Empty.PrintPretty());
    }

    /// <summary>
    /// Gets the server clock by writing a server timestamp to the TimeStamp node; the reply carries
    /// the stored value in milliseconds and goes to OnServerTimeStampReceived, or to
    /// OnServerTimeStampReceivedFailed on error.
    /// </summary>
    public void GetTimeStamp()
    {
        FirebaseQueue fireBaseQueue = new FirebaseQueue(true);
        fireBaseQueue.AddQueueSetTimeStamp(firebase, "TimeStamp", OnServerTimeStampReceived, OnServerTimeStampReceivedFailed);
    }


    /// <summary>
    /// Passes the GlobalConfig node's raw JSON to subscribers unparsed, leaving deserialization to
    /// them; a request error raises onGlobalConfigFailed instead.
    /// </summary>
    public void GetGlobalConfig()
    {
        Firebase configNode = firebase.Child("GlobalConfig", false);
        configNode.OnGetSuccess += (Firebase sender, DataSnapshot snapshot) =>
        {
            DoDebug("[OK] Get from key: <" + sender.FullKey + ">");
            RaiseOnGlobalConfigReceived(snapshot.RawJson);
        };

        configNode.OnGetFailed += (Firebase sender, FirebaseError error) =>
        {
            DoDebug("[OK] Get from key: <" + sender.FullKey + ">");
            DoDebug("[OK] Error: " + error.Message);
            RaiseOnGlobalConfigFailed();
        };

        configNode.GetValue(FirebaseParam.Empty.PrintPretty());
    }

    void OnServerTimeStampReceivedFailed(Firebase sender, FirebaseError error)
    {
        Debug.Log("Failed : " + error.ToString());
        RaiseOnServerTimeStampFailed();
    }

    /// <summary>
    /// Converts the millisecond timestamp to a DateTime, publishes it and restarts the local clock.
    /// The string overloads are needed because StopCoroutine(string) stops only coroutines started
    /// by name. Stopping first keeps a second reply from running two loops that would each add
    /// elapsed time.
    /// </summary>
    void OnServerTimeStampReceived(Firebase sender, DataSnapshot snapshot)
    {
        long ts = snapshot.Value<long>();
        Debug.Log("OnServerTimeStampReceived : " + ts);
        currentDateTime = SimpleFirebaseUnity.Firebase.TimeStampToDateTime(ts);
        RaiseOnServerTimeStamp(currentDateTime);

        StopCoroutine("CurrentTimerThread");
        StartCoroutine("CurrentTimerThread");
    }

    /// <summary>
    /// Advances currentDateTime by measured real time rather than a fixed second, so late resumes
    /// do not accumulate drift: if a wait actually lasts 1.02 s, 1.02 s is added. Real time ignores
    /// Time.timeScale, so pausing the game does not stop this clock. The loop ends only when
    /// restarted or when the object's coroutines stop.
    /// </summary>
    IEnumerator CurrentTimerThread()
    {
        float lastTime = Time.realtimeSinceStartup;
        while(true)
        {
            yield return new WaitForSecondsRealtime(1);
            currentDateTime = currentDateTime.AddSeconds(Time.realtimeSinceStartup - lastTime);
            lastTime = Time.realtimeSinceStartup;
        }
    }

    /// <summary>
    /// Ticks are 100 ns units, so dividing by 10000 gives milliseconds past the subtracted offset;
    /// a value whose Ticks exceed the offset by 10,000,000 returns 1000. The value's Kind is not
    /// consulted, and integer division truncates toward zero.
    /// </summary>
    public static long ConvertToTimeStamp(System.DateTime value)
    {
        return ((value.Ticks - 621355968000000000)/10000);
    }
    #region Add/Remove Event Listeners
    /// <summary>
    /// Each Raise method checks for subscribers first, because invoking an event that has none
    /// throws NullReferenceException.
    /// </summary>
    public static void RaiseOnServerTimeStamp(DateTime dateTime)
    {
        if (onServerTimeStamp != null)
        {
            onServerTimeStamp(dateTime);
        }
    }

    public static void RaiseOnServerTimeStampFailed()
    {
        if (onServerTimeStampFailed != null)
        {
            onServerTimeStampFailed();
        }
    }

    public static void RaiseOnZoneDataReceived(List<Zone> zones)
    {
        if (onZoneDataReceived != null)
        {
            onZoneDataReceived(zones);
        }
    }

    public static void RaiseOnGlobalConfigReceived(string globalConfigJson)
    {
        if (onGlobalConfigReceived != null)
        {
            onGlobalConfigReceived(globalConfigJson);
        }
    }

    public static void RaiseOnGlobalConfigFailed()
    {
        if (onGlobalConfigFailed != null)
        {
            onGlobalConfigFailed();
        }
    }

    public static void RaiseOnUserAddSuccess()
    {
        if (onUserAddSuccess != null)
        {
            onUserAddSuccess();
        }
    }

    public static void RaiseOnUserAddFail()
    {
        if (onUserAddFail != null)
        {
            onUserAddFail();
        }
    }

    public static void RaiseOnUserGetSuccess()
    {
        if (onUserGetSuccess != null)
        {
            onUserGetSuccess();
        }
    }

    public static void RaiseOnUserGetFail()
    {
        if (onUserGetFail != null)
        {
            onUserGetFail();
        }
    }

    /// <summary>
    /// Drops every subscriber of all nine events at once, including ones added by other objects;
    /// static events otherwise keep destroyed listeners referenced until they unsubscribe.
    /// </summary>
    public static void ClearDelegates()
    {
        onServerTimeStamp = null;
        onServerTimeStampFailed = null;
        onZoneDataReceived = null;
        onGlobalConfigReceived = null;
        onGlobalConfigFailed = null;
        onUserAddSuccess = null;
        onUserAddFail = null;
        onUserGetSuccess = null;
        onUserGetFail = null;
    }
    #endregion
}
