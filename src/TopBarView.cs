/*
 * Switches the top bar between contents for each screen and handles its bonus and back buttons.
 * ShowView(TopBarContent) hides every content object, then shows the one at the enum's index. The
 * back handlers leave the Photon room or clear the bonus level, then restore the main menu bar and
 * the main view.
 */
using UnityEngine;
using System.Collections.Generic;
using Bomberman.UI;

public class TopBarView : BaseView 
{
	public List<GameObject> topBarContents;
    public BonusRoundTopBar bonusRoundBar;
    public GameJoiningTopBar gameJoiningTopBarView;
    public GamePlayTopBar gamePlayTopBar;
    public OfflineGameJoiningTopBar offlineJoiningViewTopBar;
    public OfflineGamePlayTopBar offlineGamePlayView;
	

	void Awake () 
	{
    }
	
	void OnEnable()
	{

	}

	public void OnDialyBonus()
	{
		Debug.Log ("Bonus");
	}

    public void OnBonusRound()
    {
        if (!GridGenerator.Instance)
        {
            GameManager.Instance.gamePlay.SetActive(true);
        }
        GridGenerator.Instance.GenerateBonusLevel();

            GUIManager.Instance.bottomBarView.HideView();

        GUIManager.Instance.mainView.HideView ();
        HideView ();
    }

	public void ShowView(TopBarContent content)
	{
        Debug.Log(content.ToString());
		DeactiveAll ();
		// topBarContents must be ordered like TopBarContent; for example, enum value 2 enables the
		// third entry.
		topBarContents [(int)content].SetActive (true);
		ShowView ();
	}

	public void DeactiveAll()
	{
		foreach(var tbc in topBarContents)
		{
			tbc.SetActive (false);
		}
	}

    public void OnBonusRoundBack()
    {
        GridGenerator.Instance.ClearLevelData();
        GUIManager.Instance.bottomBarView.ShowView();
        GUIManager.Instance.mainView.ShowView();
        HideView();
        // HideView is called just before, and this call turns the bar back on with the main menu
        // content.
        GUIManager.Instance.topBarView.ShowView(TopBarContent.MAIN_MENU);
    }

    public void OnGameJoiningBack()
    {
        // Leaves the Photon room, then brings back the bottom bar, the menu top bar and the main
        // view.
        PhotonNetwork.LeaveRoom();

        HideView();
        GUIManager.Instance.gameJoiningView.HideView();
        GUIManager.Instance.bottomBarView.ShowView();
        GUIManager.Instance.topBarView.ShowView(TopBarContent.MAIN_MENU);
        GUIManager.Instance.mainView.ShowView();
    }

    public void OnGamePlayBack()
    {
        PhotonNetwork.LeaveRoom();
        HideView();
            GUIManager.Instance.topBarView.ShowView(TopBarContent.MAIN_MENU);
        GUIManager.Instance.mainView.ShowView();
    }
}
