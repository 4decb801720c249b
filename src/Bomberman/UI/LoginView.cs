/*
 * Implements the first-time login screen, with Facebook login or a name-only guest login. The view
 * subscribes to FirebaseManager and FacebookManager events only while it is shown (AddCallbacks in
 * ShowView, RemoveCallbacks in HideView). In the Facebook path, OnFBLogin starts the login and the
 * details event triggers GetUser. A found user raises onUserGetSuccess. A missing user raises
 * onUserGetFail, which creates a new user with default progress. The guest path creates a new user
 * directly. Both paths end in onUserAddSuccess or onUserGetSuccess, which announce that player
 * data is ready and hide the screen.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Bomberman.UI
{
    public class LoginView : BaseView
    {
        public AnimationHelper animationHelper;
        public InputField inputFieldName;
        /// <summary>
        /// Shortcut to the Facebook user held by FacebookManager. It is read when creating a new
        /// user and when looking one up.
        /// </summary>
        public FacebookUser FBUser
        {
            get
            {
                return FacebookManager.Instance.user;
            }
        }
        /// <summary>
        /// Time given to the out animation before the view is actually hidden.
        /// </summary>
        public float hideDelayTime = 0.76f;

        #region UNITY_BUILT-IN

        public override void Start()
        {
            base.Start();
            if (animationHelper == null)
            {
                animationHelper = GetComponent<AnimationHelper>();
            }
            // The view starts hidden. This call lets the out animation time pass before the object
            // is turned off.
            HideByDelay(hideDelayTime);
        }

        public override void OnEnable()
        {
            base.OnEnable();
        }

        public override void OnDisable()
        {
            base.OnDisable();
        }

        #endregion

        #region BASE_CLASS_METHODS

        public override void ShowView()
        {
            base.ShowView();
            // Callbacks are attached only while visible, so Firebase and Facebook events raised
            // later in the game do not reach this screen.
            AddCallbacks();
            animationHelper.AnimateIn();
        }

        public override void HideView()
        {
            animationHelper.AnimateOut();
            // Callbacks are detached at once, while the deactivation waits hideDelayTime for the
            // out animation.
            RemoveCallbacks();
            HideByDelay(hideDelayTime);
        }

        #endregion

        #region PRIVATE_METHODS

        void AddCallbacks()
        {
            FirebaseManager.onUserAddSuccess += FirebaseManager_onUserAddSuccess;
            FirebaseManager.onUserAddFail += FirebaseManager_onUserAddFail;
            FirebaseManager.onUserGetSuccess += FirebaseManager_onUserGetSuccess;
            FirebaseManager.onUserGetFail += FirebaseManager_onUserGetFail;
            FacebookManager.onFacebookUserAllDetailsAquired += FacebookManager_onFacebookUserAllDetailsAquired;
        }

        void RemoveCallbacks()
        {
            FirebaseManager.onUserAddSuccess -= FirebaseManager_onUserAddSuccess;
            FirebaseManager.onUserAddFail -= FirebaseManager_onUserAddFail;
            FirebaseManager.onUserGetSuccess -= FirebaseManager_onUserGetSuccess;
            FirebaseManager.onUserGetFail -= FirebaseManager_onUserGetFail;
            FacebookManager.onFacebookUserAllDetailsAquired -= FacebookManager_onFacebookUserAllDetailsAquired;
        }
        #endregion

        #region CALLBACK_METHODS

        void FirebaseManager_onUserAddSuccess()
        {
            // Tells the other views that PlayerData is filled, so they can draw from it (for
            // example, the login buttons' SetView).
            LoadingView.RaiseOnPlayerDataInit();
            UIManager.Instance.loaderView.HideView();
            HideView();
        }

        void FirebaseManager_onUserAddFail()
        {
            UIManager.Instance.loaderView.HideView();
            UIManager.Instance.messageView.ShowView("Login Unsuccessfull. Please try again.");
        }

        void FirebaseManager_onUserGetSuccess()
        {
            LoadingView.RaiseOnPlayerDataInit();
            Log("Do Login");
            UIManager.Instance.loaderView.HideView();
            HideView();
        }

        /// <summary>
        /// A failed lookup is treated as "no such user": a new profile is built from the Facebook
        /// user with default progress. The progress is saved locally first, then sent to Firebase
        /// as JSON. The outcome comes back through onUserAddSuccess or onUserAddFail.
        /// </summary>
        void FirebaseManager_onUserGetFail()
        {
            Log("Create new user");
            PlayerData.Instance.FBID = FBUser.id;
            PlayerData.Instance.UserName = FBUser.name;
            PlayerData.Instance.PlayerProgress = PlayerProgress.GetDefaultPlayerProgress(true);
            PlayerData.SavePlayerProgressLocally();
            
            string playerProgressJson = Newtonsoft.Json.JsonConvert.SerializeObject(PlayerData.Instance.PlayerProgress);
                
            FirebaseManager.Instance.AddNewUser(PlayerData.Instance.FBID, PlayerData.Instance.UserName, playerProgressJson, FirebaseManager.PlayerLoginType.FACEBOOK);
        }

        void FacebookManager_onFacebookUserAllDetailsAquired(bool state)
        {
			// A failed details fetch is ignored here, so only a successful fetch proceeds to the
			// Firebase lookup. The lookup has no callback, and its outcome arrives through the
			// onUserGet events.
			if (state) {
				FirebaseManager.Instance.GetUser(FBUser.id, FirebaseManager.PlayerLoginType.FACEBOOK);
			}
        }
        #endregion


        #region PUBLIC_METHODS

        public void OnFBLogin()
        {
            UIManager.Instance.loaderView.ShowView("Login in...Please wait.");
            FacebookManager.Instance.Login();

        }

        public void OnkongregateLogin()
        {
            // An empty name field stops the guest login with a message, and the loader is never
            // shown.
            if (string.IsNullOrEmpty(inputFieldName.text))
            {
                UIManager.Instance.messageView.ShowView("Enter your name");
            }
            else
            {
                UIManager.Instance.loaderView.ShowView("Login in...Please wait.");
                // Builds a random guest id from the prefix plus any int. For example, a roll of
                // -52 gives "kongregate-52".
                PlayerData.Instance.FBID = "kongregate" + Random.Range(int.MinValue, int.MaxValue);
                PlayerData.Instance.UserName = inputFieldName.text;

                // The entered name is also kept in PlayerPrefs under "ProfileName".
                PlayerPrefs.SetString("ProfileName", inputFieldName.text);
                PlayerData.Instance.PlayerProgress = PlayerProgress.GetDefaultPlayerProgress(true);
                PlayerData.SavePlayerProgressLocally();

                string playerProgressJson = Newtonsoft.Json.JsonConvert.SerializeObject(PlayerData.Instance.PlayerProgress);

                FirebaseManager.Instance.AddNewUser(PlayerData.Instance.FBID, PlayerData.Instance.UserName, playerProgressJson, FirebaseManager.PlayerLoginType.FACEBOOK);
            }
        }

        #endregion
    }
}
