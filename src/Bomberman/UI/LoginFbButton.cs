/*
 * Drives the Facebook connect/disconnect button and links a Facebook account to the current player
 * record. OnLogin starts a Facebook login and sets isInProgress. FacebookManager then raises its
 * events, and a successful details event asks FirebaseManager for any existing record under that
 * Facebook id. OnGetUser either links the id straight away or asks the player whether to load that
 * record or keep the current one. Logging out runs a coroutine that clears the stored id and
 * redraws the button after a short wait. The button's colour and label are always derived from
 * PlayerData.FBID in SetView.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Bomberman.UI
{
	public class LoginFbButton : MonoBehaviour
	{
		/// <summary>
		/// Static handle to the most recently awakened button, assigned in Awake.
		/// </summary>
		public static LoginFbButton Instance;
		/// <summary>
		/// Set only by SetView. OnLogin uses it to choose between logging in and logging out.
		/// </summary>
		public bool isConnected;
		public Image imageBG;
		public Text textStatus;
		/// <summary>
		/// Firebase key of an existing record found for this Facebook id. It is held between
		/// OnGetUser and the player's answer in the confirmation dialog.
		/// </summary>
		string key;
		/// <summary>
		/// Raised by OnLogin and cleared by the first details event after it. The details event is
		/// then handled only for logins this button started.
		/// </summary>
		bool isInProgress;
		#region UNITY_BUILTIN_METHODS

		void Awake()
		{
			Instance = this;
		}

		void OnEnable()
		{
			// Subscribed while enabled and removed in OnDisable, so a disabled button reacts to
			// none of these events.
			LoadingView.onPlayerDataInit += LoadingView_onPlayerDataInit;
			FacebookManager.onFacebookLogin += FacebookManager_onFacebookLogin;
			FacebookManager.onFacebookUserAllDetailsAquired += FacebookManager_onFacebookUserAllDetailsAquired;
		}

		void OnDisable()
		{
			LoadingView.onPlayerDataInit -= LoadingView_onPlayerDataInit;
			FacebookManager.onFacebookLogin -= FacebookManager_onFacebookLogin;
			FacebookManager.onFacebookUserAllDetailsAquired -= FacebookManager_onFacebookUserAllDetailsAquired;
		}

		#endregion

		#region PRIVATE_METHODS

		void SetView()
		{
			// Any non-empty Facebook id counts as connected, so clearing FBID to an empty string
			// is enough to show the button as disconnected.
			isConnected = !string.IsNullOrEmpty(PlayerData.Instance.FBID);

			if (isConnected) {
				imageBG.color = Color.green;

				textStatus.text = "Connected";
			} else {
				imageBG.color = Color.red;

				textStatus.text = "Disconnected";
			}
		}

		#endregion

		#region CALLBACK_METHODS
		void FacebookManager_onFacebookLogin(bool isSuccess)
		{
			// Only a failure is handled here, by closing the loader. On success the flow continues
			// when the user details event arrives.
			if (!isSuccess) {
				UIManager.Instance.loaderView.HideView();
			}
		}

		void FacebookManager_onFacebookUserAllDetailsAquired(bool state)
		{
			// The flag is cleared before branching, so a repeated details event for the same login
			// is ignored.
			if (isInProgress) {
				isInProgress = false;
				if (state) {
					// The result arrives asynchronously in OnGetUser.
					FirebaseManager.Instance.GetUser(FacebookManager.Instance.user.id, FirebaseManager.PlayerLoginType.FACEBOOK, OnGetUser);
				} else {
					UIManager.Instance.loaderView.HideView();
				}
			}
		}

		void UpdatePlayerData()
		{
			// Copies the Facebook profile into PlayerData, refreshes the header, then writes the
			// Facebook login info to Firebase. SetView runs last so the button reflects the new
			// FBID.
			PlayerData.Instance.UserName = FacebookManager.Instance.user.name;
			UIManager.Instance.mainView.headerView.SetName();
			PlayerData.Instance.FBID = FacebookManager.Instance.user.id;
			PlayerData.Instance.ImgUrl = FacebookManager.Instance.user.profilePictureLink;
			UIManager.Instance.mainView.headerView.SetProfilePicture();
			FirebaseManager.Instance.UpdatePlayerInfo(FirebaseManager.PlayerLoginType.FACEBOOK, PlayerData.Instance.FBID, PlayerData.Instance.UserName, PlayerData.Instance.ImgUrl);
			SetView();
		}

		System.Collections.IEnumerator DoLogOut()
		{
			// The id is cleared first, so SetView at the end of the two-second wait shows the
			// disconnected state.
			PlayerData.Instance.FBID = string.Empty;
			FacebookManager.Instance.LogOut();
			UIManager.Instance.loaderView.ShowView("Login out...Please wait.");
			FirebaseManager.Instance.ClearPlayerId(FirebaseManager.PlayerLoginType.FACEBOOK);
			yield return new WaitForSeconds(2.0f);
			UIManager.Instance.loaderView.HideView();
			SetView();
		}

		void LoadingView_onPlayerDataInit()
		{
			SetView();
		}

		/// <summary>
		/// A non-null data means a record already exists for this Facebook id, and the player must
		/// choose which progress to keep. A null data means no record exists, so the id is linked
		/// to the current player directly.
		/// </summary>
		void OnGetUser(string key, System.Collections.Generic.Dictionary<string, object> data)
		{
			if (data != null) {
				this.key = key;
				UIManager.Instance.loaderView.HideView();
				UIManager.Instance.confirmationView.ShowView("Data exist. Do you want to load that progress?", OnLoadProgress, OnContinueWithCurrentProgress);
			} else {
				UpdatePlayerData();
				UIManager.Instance.loaderView.HideView();
			}
		}

		void OnLoadProgress()
		{
			// Need to delete any previously created node
			FirebaseManager.Instance.DeletePlayerNode(FirebaseManager.PlayerUniqueKey);
			FirebaseManager.PlayerUniqueKey = key;
			GameManager.Instance.ReloadScene();
		}

		void OnContinueWithCurrentProgress()
		{
			// Keeps the current progress by deleting the other record found under this Facebook
			// id, then links the id to the current player.
			FirebaseManager.Instance.DeletePlayerNode(key);
			UpdatePlayerData();
		}
		#endregion

		#region PUBLIC_METHODS

		public void OnLogin()
		{
			// A single button handles both directions: it logs in when disconnected and logs out
			// when connected.
			if (!isConnected) {
				UIManager.Instance.loaderView.ShowView("Login in...Please wait.");
				isInProgress = true;
				FacebookManager.Instance.Login();
			} else {
				StartCoroutine(DoLogOut());
			}
		}

		#endregion
	}
}
