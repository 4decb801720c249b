/*
 * Runs the startup loading screen as a chain of Firebase requests, each one preceded by an
 * animated slider phase. CheckConnection fills the slider to firstHalfValue and requests the
 * global config. A config with no forced update leads to GetTimeStamp, which moves the slider to
 * secondHalfValue and requests the server time. A stored player key then fetches that player;
 * without one, a guest is created and then fetched. A fetched player runs ExecuteLastStep and
 * raises onPlayerDataInit, and any failure shows the no-connection view.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Bomberman.UI
{
    public class LoadingView : BaseView
    {
        #region Event Handlers
        public delegate void OnPlayerDataInit();
        /// <summary>
        /// A static event: subscribers such as HomeView stay attached until ClearDelegates runs.
        /// </summary>
        public static event OnPlayerDataInit onPlayerDataInit;

        public static void RaiseOnPlayerDataInit()
        {
            if (onPlayerDataInit != null)
                onPlayerDataInit();
        }

        /// <summary>
        /// Removes every subscriber at once.
        /// </summary>
        public static void ClearDelegates() 
	{
                onPlayerDataInit = null;
        }
        #endregion

        #region Public Variables
        public AnimationHelper animationHelper;
        public GameObject particleGO;
        public Slider loadingSlider;
        public Text progressText;
        public Text messageText;
        public GameObject logoAnimation;
        /// <summary>
        /// Seconds passed to HideByDelay after the out animation starts.
        /// </summary>
        public float hideDelayTime = 0.76f;
        public Text textUpdateAvailable;
        public FacebookUser FBUser { get { return FacebookManager.Instance.user; } }
        #endregion

        #region Public Animation Variables
        /// <summary>
        /// Shared by all three slider phases.
        /// </summary>
        public AnimationCurve firstHalfValueCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        public float firstHalfTime = 0.8f;
        /// <summary>
        /// firstHalfValue is where the connection phase stops, and secondHalfValue where syncing
        /// stops. With both at 0.5, the sync phase holds the slider at 50 % for its 0.8 s.
        /// </summary>
        [Range(0.3f, 0.7f)]
        public float firstHalfValue = 0.5f;
        public float secondHalfTime = 0.8f;
        [Range(0.3f, 0.7f)]
        public float secondHalfValue = 0.5f;
        #endregion

        #region Monobehaviour Callbacks
        public override void Start()
        {
            base.Start();
            // Needed by ShowView and HideView.
            if (!animationHelper)
            {
                animationHelper = this.GetComponent<AnimationHelper>();
            }
            Init();
        }

        public override void OnEnable()
        {
            base.OnEnable();
            // Handlers are attached only while the view is enabled, so results arriving after it
            // is disabled are not handled here.
            AddFirebaseCallbacks();
        }

        public override void OnDisable()
        {
            base.OnDisable();
            RemoveFirebaseCallbacks();
            SoundManager.Instance.PlayMenuMusic();
        }
        #endregion

        #region Animation Methods
        /// <summary>
        /// Only animates in; BaseView.ShowView is not called.
        /// </summary>
        public override void ShowView()
        {
            animationHelper.AnimateIn();
        }

        public override void HideView()
        {
            if (particleGO != null)
                particleGO.SetActive(false);
            animationHelper.AnimateOut();
            HideByDelay(hideDelayTime);
        }
        #endregion

        #region Firebase Manager 
        void AddFirebaseCallbacks()
        {
            FirebaseManager.onGlobalConfigReceived += FirebaseManager_onGlobalConfigReceived;
            FirebaseManager.onGlobalConfigFailed += FirebaseManager_onGlobalConfigFailed;
            FirebaseManager.onServerTimeStamp += FirebaseManager_onServerTimeStamp;
            FirebaseManager.onServerTimeStampFailed += FirebaseManager_onServerTimeStampFailed;
            FirebaseManager.onUserGetSuccess += FirebaseManager_onUserGetSuccess;
            FirebaseManager.onUserGetFail += FirebaseManager_onUserGetFail;
            FirebaseManager.onUserAddSuccess += FirebaseManager_onUserAddSuccess;
            FirebaseManager.onUserAddFail += FirebaseManager_onUserAddFail;
        }

        void RemoveFirebaseCallbacks()
        {
            FirebaseManager.onGlobalConfigReceived -= FirebaseManager_onGlobalConfigReceived;
            FirebaseManager.onGlobalConfigFailed -= FirebaseManager_onGlobalConfigFailed;
            FirebaseManager.onServerTimeStamp -= FirebaseManager_onServerTimeStamp;
            FirebaseManager.onServerTimeStampFailed -= FirebaseManager_onServerTimeStampFailed;
            FirebaseManager.onUserGetSuccess -= FirebaseManager_onUserGetSuccess;
            FirebaseManager.onUserGetFail -= FirebaseManager_onUserGetFail;
            FirebaseManager.onUserAddSuccess -= FirebaseManager_onUserAddSuccess;
            FirebaseManager.onUserAddFail -= FirebaseManager_onUserAddFail;
        }

        #endregion

        #region Custom Methods
        public void Init()
        {
            StartCoroutine(CheckConnection());
        }

        void GetGlobalConfig()
        {
            FirebaseManager.Instance.GetGlobalConfig();
        }

        void CreateGuestUser()
        {
            Debug.Log("CreateGuestUser");
            PlayerData.Instance.GuestId = FirebaseManager.GenerateUniqueId();
            PlayerData.Instance.UserName = "GUEST";
            PlayerData.Instance.PlayerProgress = PlayerProgress.GetDefaultPlayerProgress(true);
            // Progress is saved locally before the server add is requested, so the local copy
            // exists even if AddNewUser fails.
            PlayerData.SavePlayerProgressLocally();
            string playerDataJson = Newtonsoft.Json.JsonConvert.SerializeObject(PlayerData.Instance.PlayerProgress);
            FirebaseManager.Instance.AddNewUser(PlayerData.Instance.GuestId, PlayerData.Instance.UserName,
                playerDataJson, FirebaseManager.PlayerLoginType.GUEST);
        }

        #endregion

        #region Firebase Manager Event CallBacks
        void FirebaseManager_onGlobalConfigReceived(string globalConfigJson)
        {
            GlobalConfig.ToObject(globalConfigJson);
            // A forced update ends the chain here, because no time stamp is requested.
            if (GlobalConfig.IsForceUpdateRequired())
            {
                Debug.Log("Force update required");
                UIManager.Instance.forceUpdateView.ShowView();
            }
            else
            {
                textUpdateAvailable.gameObject.SetActive(GlobalConfig.IsUpdateRequiredForMultiplayer());
                StartCoroutine(GetTimeStamp());
            }
        }

        void FirebaseManager_onGlobalConfigFailed()
        {
            UIManager.Instance.noConnectionView.ShowView();
        }

        void FirebaseManager_onServerTimeStamp(System.DateTime dateTime)
        {
            // A stored key means a session exists; without one, a guest is added, and its add
            // success leads to the same fetch.
            if (FirebaseManager.PlayerUniqueKey != string.Empty)
            {
                Log("User's session exist");
                FirebaseManager.Instance.GetPlayerByKey();
            }
            else
            {
                CreateGuestUser();
            }
        }

        void FirebaseManager_onServerTimeStampFailed()
        {
            Debug.Log("FirebaseManager_onServerTimeStampFailed");
            UIManager.Instance.noConnectionView.ShowView();
        }

        void FirebaseManager_onUserGetSuccess()
        {
            Log("FirebaseManager_onUserGetSuccess");
            // Both start in the same frame, so listeners such as HomeView run before the slider
            // reaches 100 %.
            StartCoroutine(ExecuteLastStep());
            RaiseOnPlayerDataInit();
        }

        void FirebaseManager_onUserGetFail()
        {
            Debug.Log("FirebaseManager_onUserGetFail");
            // A player that is not found loses its key; a kept key means the database could not be reached.
            if (FirebaseManager.PlayerUniqueKey != string.Empty)
            {
                UIManager.Instance.noConnectionView.ShowView();
            }
            else
            {
                CreateGuestUser();
            }
        }

        void FirebaseManager_onUserAddSuccess()
        {
            Debug.Log("FirebaseManager_onUserAddSuccess");
            FirebaseManager.Instance.GetPlayerByKey();
        }

        void FirebaseManager_onUserAddFail()
        {
            Debug.Log("FirebaseManager_onUserAddFail");
            UIManager.Instance.noConnectionView.ShowView();
        }
        #endregion

        #region Animate Progress
        void SetProgressText()
        {
            // At 7 % or below the text is hidden; above that the value is rounded, so 0.456 shows
            // "46 %".
            if (loadingSlider.value <= 0.07f)
            {
                progressText.gameObject.SetActive(false);
            }
            else
            {
                progressText.gameObject.SetActive(true);
                progressText.text = Mathf.RoundToInt(loadingSlider.value * 100f).ToString() + " %";
            }
        }
        #endregion

        #region Loading steps
        /// <summary>
        /// A 0.5 s pause and the logo, then the slider eases from 0 to firstHalfValue over
        /// firstHalfTime before the config is requested.
        /// </summary>
        IEnumerator CheckConnection()
        {
            messageText.text = "Checking connection...";
            yield return new WaitForSeconds(0.5f);
            logoAnimation.SetActive(true);

            float i = GlobalConstant.ZERO;
            float rate = GlobalConstant.ONE / firstHalfTime;
            while (i < GlobalConstant.ONE)
            {
                i += Time.deltaTime * rate;
                loadingSlider.value = Mathf.Lerp(GlobalConstant.ZERO, firstHalfValue, firstHalfValueCurve.Evaluate(i));
                SetProgressText();
                yield return 0;
            }
            GetGlobalConfig();
        }

        IEnumerator GetTimeStamp()
        {
            messageText.text = "Syncing data...";

            float i = GlobalConstant.ZERO;
            float rate = GlobalConstant.ONE / secondHalfTime;
            while (i < GlobalConstant.ONE)
            {
                i += Time.deltaTime * rate;
                loadingSlider.value = Mathf.Lerp(firstHalfValue, secondHalfValue, firstHalfValueCurve.Evaluate(i));
                SetProgressText();
                yield return 0;
            }
            FirebaseManager.Instance.GetTimeStamp();
        }

        /// <summary>
        /// Eases from secondHalfValue to 1 over secondHalfTime, then hides the view.
        /// </summary>
        IEnumerator ExecuteLastStep()
        {
            messageText.text = "Getting ready...";

            float i = GlobalConstant.ZERO;
            float rate = GlobalConstant.ONE / secondHalfTime;
            while (i < GlobalConstant.ONE)
            {
                i += Time.deltaTime * rate;
                loadingSlider.value = Mathf.Lerp(secondHalfValue, GlobalConstant.ONE, firstHalfValueCurve.Evaluate(i));
                SetProgressText();
                yield return 0;
            }
            HideView();
        }
        #endregion
    }
}
