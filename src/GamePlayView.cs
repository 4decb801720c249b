/*
 * Drives the in-match HUD. On enable, non-guest players are charged a fixed entry amount and see
 * counts for the powers bought in the lobby. The view subscribes to game stop, disconnect, coin
 * update and player death events. Power buttons spend one count and raise the matching GameManager
 * event. Leaving clears the grid, leaves the Photon room and returns to the main menu, and coin
 * changes are animated over 0.75 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class GamePlayView : BaseView
{
	public Transform coin;
	public Text coins_Text;
	public GameObject wordUICanvas;
	public GameObject multiplayerGamePlay;
	public Text xRayPowerButton_Text;
	public Text shieldPowerButton_Text;
	public Text invisiblePowerButton_Text;
	public Text antigravityPowerButton_Text;
	public ReversePowerTimer reverseTimerView;
	public ReversePowerUI reversePowerUI;
	public GameObject topPanel;
	public InGameRoomInfoView inGameRoomInfo;
	/// <summary>
	/// Power counts at 0 shield, 1 invisible and 2 x-ray, filled by the joining view before this
	/// view is shown.
	/// </summary>
	public List<int> inGamePowers;
	public int betAmount;

	private void OnEnable()
	{
		// Guests get no top panel, no coin deduction and no power display.
		if(GameManager.Instance.IsPlayAsGuest)
		{
			topPanel.SetActive(false);
		}else
		{
			DeductBatAmount();
			topPanel.SetActive(true);
			SetPowerValues();
		}
		inGameRoomInfo.HideView();
		coins_Text.text = string.Empty + DataManager.Instance.UserData.UserCoins;
		wordUICanvas.SetActive(true);
		GameManager.onGameStop += OnGameStop;
		PhotonNetworkManager.onDisconnectedFromPhoton += OnDisconnectedFromPhoton;
		DataManager.onUserCoinUpdate += OnUserCoinUpdate;
		GameManager.onPlayerDie += OnPlayerDie;
	}

	private void OnDisable()
	{
		reversePowerUI.gameObject.SetActive(false);
		reverseTimerView.gameObject.SetActive(false);
		GridGenerator.Instance.ClearLevelData();
		wordUICanvas.SetActive(false);
		GameManager.onGameStop -= OnGameStop;
		PhotonNetworkManager.onDisconnectedFromPhoton -= OnDisconnectedFromPhoton;
		DataManager.onUserCoinUpdate -= OnUserCoinUpdate;
		GameManager.onPlayerDie -= OnPlayerDie;
	}

	private void OnPlayerDie()
	{
		// The leave prompt is offered only while more than one bomberman is still active.
		if(GameManager.Instance.GetActiveBomberMans() > 1)
		{
			GUIManager.Instance.confirmationView.ShowView("Sorry You lose! \n Do you wan't leave",
			OnYesAction, OnNoAction);
		}
	}

	private void OnYesAction()
	{
		GridGenerator.Instance.ClearLevelData();
		PhotonNetwork.LeaveRoom();
		GUIManager.Instance.topBarView.ShowView(TopBarContent.MAIN_MENU);
		GUIManager.Instance.bottomBarView.ShowView();
		GUIManager.Instance.mainView.ShowView();
		HideView();
	}

	private void OnNoAction()
	{
	}

	/// <summary>
	/// Always deducts 100 coins, whatever betAmount holds, and saves the profile.
	/// </summary>
	private void DeductBatAmount()
	{
		int deductionAmount = 100;
		DataManager.Instance.UserData.UserCoins -= deductionAmount;
		DataManager.Instance.UpdateData();
	}

	private void SetPowerValues()
	{
		xRayPowerButton_Text.text = string.Empty + inGamePowers[2];
		shieldPowerButton_Text.text = string.Empty + inGamePowers[0];
		invisiblePowerButton_Text.text = string.Empty + inGamePowers[1];
	}

	private void OnUserCoinUpdate(long userCoin)
	{
		StartCoroutine(AnimateModey(userCoin));
	}

	/// <summary>
	/// rate is 1/0.75, about 1.33 per second, so at 60 fps i grows by about 0.022 a frame and
	/// reaches 1 after about 45 frames, or 0.75 seconds.
	/// </summary>
	IEnumerator AnimateModey(long target)
	{
		float i = 0f;
		float rate = 1.0f / 0.75f;
		// Parsing needs coins_Text to hold a plain number, which OnEnable sets.
		long from = long.Parse(coins_Text.text);
		while (i < 1)
		{
			i += rate * Time.deltaTime;
			coins_Text.text = string.Empty + (long )Mathf.Lerp((float)from, (float)target, i);
			yield return 0;
		}
		// The exact target is written after the loop because the float lerp can lose precision on
		// large values.
		coins_Text.text = string.Empty + target;
	}

	private void OnTryAgain()
	{
		Application.LoadLevel(0);
	}

	private void OnDisconnectedFromPhoton()
	{
		GUIManager.Instance.messageView.ShowViewWithAction("Disconnected From Network.\n Please Try To Connect Again", OnTryAgain);
	}

	/// <summary>
	/// Hides any open confirmation so it cannot stay over the result screen.
	/// </summary>
	private void OnGameStop(bool isTie ,int winnerViewID)
	{
		HideView();
		GUIManager.Instance.confirmationView.HideView();
		GUIManager.Instance.gameStateView.ShowGameState(isTie, winnerViewID);
	}

	public void LeaveGame()
	{
		GridGenerator.Instance.ClearLevelData();
		PhotonNetwork.LeaveRoom();
		GUIManager.Instance.topBarView.ShowView(TopBarContent.MAIN_MENU);
		GUIManager.Instance.bottomBarView.ShowView();
		GUIManager.Instance.mainView.ShowView();
		HideView();
	}

	/// <summary>
	/// Each power button first checks that its count is above zero, so counts never go negative.
	/// </summary>
	public void OnXRayPower()
	{
		if (inGamePowers[2] > 0)
		{
			inGamePowers[2]--;
			GameManager.RaiseOnWallXRayPower(40);
			SetPowerValues();
		}
	}

	public void OnInvisiblePower()
	{
		if (inGamePowers[1] > 0)
		{
			inGamePowers[1]--;
			GameManager.RaiseOnInvisibilityPower();
			SetPowerValues();
		}
	}

	public void OnShieldPower()
	{
		if (inGamePowers[0] > 0)
		{
			inGamePowers[0]--;
			GameManager.RaiseOnActiveShield();
			SetPowerValues();
		}
	}

	/// <summary>
	/// Anti-gravity is stored in the saved profile under the enum's name rather than in
	/// inGamePowers, and the profile is saved after the decrement.
	/// </summary>
	public void OnAntigravityPower()
	{
		if(DataManager.Instance.UserData.GameChangerPowers[GameChanger.ANTI_GRAVITY.ToString()] > 0)
		{
			DataManager.Instance.UserData.GameChangerPowers[GameChanger.ANTI_GRAVITY.ToString()]--;
			DataManager.Instance.UpdateData();
			reverseTimerView.StopReversePower();
			SetPowerValues();
		}
	}

	public void OnMenu()
	{
		inGameRoomInfo.ShowView();
	}

	/// <summary>
	/// OnDisable, which runs on HideView, also clears the level data.
	/// </summary>
	public void OnGamePlayBack()
	{
		PhotonNetwork.LeaveRoom();
		HideView();
		GUIManager.Instance.topBarView.HideView();
		GUIManager.Instance.topBarView.ShowView(TopBarContent.MAIN_MENU);
		GUIManager.Instance.mainView.ShowView();
	}

	public void OnInputSetting()
	{
		GUIManager.Instance.inputSettingView.ShowView();
	}
}
