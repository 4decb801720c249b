/*
 * Drives the Google Play Games connect/disconnect button and links a Play Games account to the
 * current player record. Its flow mirrors the Facebook button, with one difference:
 * GPGManager.Login takes OnLogin(bool) as a direct callback, so no event subscription or
 * in-progress flag is needed. After a successful login, FirebaseManager.GetUser reports whether a
 * record already exists. OnGetUser then links the id or asks which progress to keep. The button
 * state is derived from PlayerData.GPlusID.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Bomberman.UI
{
	public class LoginGpgButton : MonoBehaviour
	{
		public bool isConnected;
		public Image imageBG;
		public Text textStatus;
		/// <summary>
		/// Firebase key of the existing record found for this Play Games id. It is kept until the
		/// player answers the confirmation dialog.
		/// </summary>
		string key;

		#region UNITY_BUILTIN_METHODS

		void OnEnable()
		{
			LoadingView.onPlayerDataInit += LoadingView_onPlayerDataInit;
		}

		void OnDisable()
		{
			LoadingView.onPlayerDataInit -= LoadingView_onPlayerDataInit;
		}

		#endregion

		#region PRIVATE_METHODS

		void SetView()
		{
			// Connected means a non-empty GPlusID. DoLogOut empties the id so that this check
			// reads disconnected.
			isConnected = !string.IsNullOrEmpty(PlayerData.Instance.GPlusID);

			if (isConnected) {
				imageBG.color = Color.green;

				textStatus.text = "Connected";
			} else {
				imageBG.color = Color.red;

				textStatus.text = "Disconnected";
			}
		}


		void UpdatePlayerData()
		{
			// Name and picture are taken from Play Games only when no Facebook id is stored, so a
			// linked Facebook profile keeps precedence in the header.
			if (string.IsNullOrEmpty(PlayerData.Instance.FBID)) {
				PlayerData.Instance.UserName = GPGManager.Instance.GetName();
				UIManager.Instance.mainView.headerView.SetName();
                    PlayerData.Instance.ImgUrl= GPGManager.Instance.GetProfilePictureUrl();
                    UIManager.Instance.mainView.headerView.SetProfilePicture();
			}
			PlayerData.Instance.GPlusID = GPGManager.Instance.GetID();
			// The stored name and image are sent as they stand after the branch above, which may
			// be the Facebook ones.
			FirebaseManager.Instance.UpdatePlayerInfo(FirebaseManager.PlayerLoginType.G_PLUS, PlayerData.Instance.GPlusID, PlayerData.Instance.UserName, PlayerData.Instance.ImgUrl);
			SetView();
		}

		System.Collections.IEnumerator DoLogOut()
		{
			// Cleared before the wait so SetView after two seconds shows the disconnected state.
			PlayerData.Instance.GPlusID = string.Empty;
			GPGManager.Instance.LogOut();
			UIManager.Instance.loaderView.ShowView("Login out...Please wait.");
			FirebaseManager.Instance.ClearPlayerId(FirebaseManager.PlayerLoginType.G_PLUS);
			yield return new WaitForSeconds(2.0f);
			UIManager.Instance.loaderView.HideView();
			SetView();
		}

		#endregion

		#region CALLBACK_METHODS

		void LoadingView_onPlayerDataInit()
		{
			SetView();
		}

		/// <summary>
		/// Receives the result of GPGManager.Login. On failure it only closes the loader opened in
		/// the public OnLogin.
		/// </summary>
		void OnLogin(bool isSuccess)
		{
			if (isSuccess) {
				FirebaseManager.Instance.GetUser(GPGManager.Instance.GetID(), FirebaseManager.PlayerLoginType.G_PLUS, OnGetUser);
			} else {
				UIManager.Instance.loaderView.HideView();
			}
		}

		void OnGetUser(string key, System.Collections.Generic.Dictionary<string, object> data)
		{
			// An existing record prompts the player. Without one, the id is linked to the current
			// player immediately.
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
			// Keeps the current progress by deleting the other record, then links the Play Games
			// id.
			FirebaseManager.Instance.DeletePlayerNode(key);
			UpdatePlayerData();
		}

		#endregion

		#region PUBLIC_METHODS

		public void OnLogin()
		{
			// Shows the loader before logging in. OnLogin(bool) or OnGetUser hides it later.
			if (!isConnected) {
				UIManager.Instance.loaderView.ShowView("Login in...Please wait.");
				GPGManager.Instance.Login(OnLogin);
			} else {
				StartCoroutine(DoLogOut());
			}
		}

		#endregion
	}
}
