using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class GameStateView : BaseView
{
	/// <summary>
	/// The total bricks broken head_ text.
	/// </summary>
	public Text totalBricksBrokenHead_Text;

	/// <summary>
	/// The total bricks broken value_ text.
	/// </summary>
	public Text totalBricksBrokenValue_Text;

	/// <summary>
	/// The bricks breaker_ image.
	/// </summary>
	public RawImage bricksBreaker_Image;

	/// <summary>
	/// The total killed head_ text.
	/// </summary>
	public Text totalManKiledHead_Text;

	/// <summary>
	/// The total killed value_ text.
	/// </summary>
	public Text totalManKiledValue_Text;

	/// <summary>
	/// The killer_ image.
	/// </summary>
	public RawImage killer_Image;

	/// <summary>
	/// The total power collected head_ text.
	/// </summary>
	public Text totalPowerCollectedHead_Text;

	/// <summary>
	/// The total power collected value_ text.
	/// </summary>
	public Text totalPowerCollectedValue_Text;

	/// <summary>
	/// The power sucker_ image.
	/// </summary>
	public RawImage powerSucker_Image;

	/// <summary>
	/// The winner head_ text.
	/// </summary>
	public Text winnerHead_Text;

	/// <summary>
	/// The winner value_ text.
	/// </summary>
	public Text winnerValue_Text;

	/// <summary>
	/// The winner_ image.
	/// </summary>
	public RawImage winner_Image;

	/// <summary>
	/// The unknown photo.
	/// </summary>
	public Texture unknownPhoto;

	//Multiplication Values
	/// <summary>
	/// The win amount.
	/// </summary>
	private int winAmount = 0;
	/// <summary>
	/// The kill amount.
	/// </summary>
	private int killAmount = 0;
	/// <summary>
	/// The power amount.
	/// </summary>
	private int powerAmount = 0;
	/// <summary>
	/// The bricks amount.
	/// </summary>
	private int bricksAmount = 0;

	/// <summary>
	/// Shows the state of the game.
	/// </summary>
	/// <param name="tie">If set to <c>true</c> tie.</param>
	/// <param name="winnerViewID">Winner view I.</param>
	public void ShowGameState(bool tie, int winnerViewID)
	{
		//Sanity Check
		ShowView();

		winAmount = killAmount = powerAmount = bricksAmount = 0;

		if(tie)
		{
			winnerHead_Text.text = "Its Tie";
			winnerValue_Text.text = "0";
		}else
		{
			PhotonPlayer player = MultiPlayerGameManager.Instance.GetPlayerByViewID (winnerViewID);
			winnerHead_Text.text = "The Winner : " + player.name;

			int playerCount = MultiPlayerGameManager.Instance.GetTotalPlayerLength();
			float percentage = 0.75f;
			int baseValue = 100;

			int winnerTotalMount = (int)(playerCount * baseValue * percentage);
			winnerValue_Text.text = playerCount + " * " + baseValue + " % " + (int)(percentage*100) + " = " +winnerTotalMount;

            if (player.customProperties.ContainsKey("Profile_Picture_URL") && player.customProperties["Profile_Picture_URL"] != string.Empty)
            {
                StartCoroutine(LoadAndSetProfilePicture(player.customProperties["Profile_Picture_URL"].ToString(), winner_Image));
            }else
            {
                winner_Image.texture = unknownPhoto;
            }

            if(!GameManager.Instance.IsPlayAsGuest)
            {
                if (player == PhotonNetwork.player)
                {
                    DataManager.Instance.UserData.UserCoins += winnerTotalMount;
                    DataManager.Instance.UserData.CoinsWon += winnerTotalMount;
                    DataManager.Instance.UserData.TotalGamesWon++;
                }
            }
		}
		//Set Values.
		SetBrickBroker();
		SetPowerSucker();
		SetKiller();

		//Send data update
		DataManager.Instance.UpdateData();
	}

	/// <summary>
	/// Sets the bricks broker data.
	/// </summary>
	private void SetBrickBroker()
	{
		PhotonPlayer bricksBroker = GetBricksBroker ();
		string PropertyKey = "BricksBroken";

		if (bricksBroker != null && bricksBroker.customProperties.ContainsKey (PropertyKey) && (int)bricksBroker.customProperties [PropertyKey] > 0) 
		{
			bricksAmount  = (int)bricksBroker.customProperties[PropertyKey] * BManConstants.BRICKS_MULTIPLIER;
			totalBricksBrokenHead_Text.text = "Brick Breaker : " + bricksBroker.name;
			totalBricksBrokenValue_Text.text = (int)bricksBroker.customProperties[PropertyKey] + " * " + BManConstants.BRICKS_MULTIPLIER +" = " + bricksAmount;

            if (bricksBroker.customProperties.ContainsKey("Profile_Picture_URL") && bricksBroker.customProperties["Profile_Picture_URL"] != string.Empty)
            {
                StartCoroutine(LoadAndSetProfilePicture(bricksBroker.customProperties["Profile_Picture_URL"].ToString(), bricksBreaker_Image));
            }
            else
            {
                bricksBreaker_Image.texture = unknownPhoto;
            }
        }else
        {
            totalBricksBrokenHead_Text.text = "Brick Breaker : N/A";
            totalBricksBrokenValue_Text.text = "0";
        }


        if (!GameManager.Instance.IsPlayAsGuest)
        {
            if (bricksBroker == PhotonNetwork.player)
            {
                DataManager.Instance.UserData.UserCoins += bricksAmount;
            }
        }
	}

	/// <summary>
	/// Sets the power sucker data.
	/// </summary>
	private void SetPowerSucker()
	{
		PhotonPlayer powerSucker = GetPowerSucker ();
		string PropertyKey = "PowerUpsCollected";

        if (powerSucker != null && powerSucker.customProperties.ContainsKey (PropertyKey) && (int)powerSucker.customProperties [PropertyKey] > 0) 
		{
			powerAmount = (int)powerSucker.customProperties[PropertyKey] * BManConstants.POWERUPS_MULTIPLIER;
			totalPowerCollectedHead_Text.text = "Power Sucker : " + powerSucker.name;
			totalPowerCollectedValue_Text.text = (int)powerSucker.customProperties[PropertyKey] + " * " + BManConstants.POWERUPS_MULTIPLIER +" = " + powerAmount;

            if (powerSucker.customProperties.ContainsKey("Profile_Picture_URL") && powerSucker.customProperties["Profile_Picture_URL"] != string.Empty)
            {
                StartCoroutine(LoadAndSetProfilePicture(powerSucker.customProperties["Profile_Picture_URL"].ToString(), powerSucker_Image));
            }
            else
            {
                powerSucker_Image.texture = unknownPhoto;
            }
        }else
        {
			totalPowerCollectedHead_Text.text = "Power Sucker : N/A";
			totalPowerCollectedValue_Text.text = "0";
		}

        if (!GameManager.Instance.IsPlayAsGuest)
        {
            if (powerSucker == PhotonNetwork.player)
            {
                DataManager.Instance.UserData.UserCoins += powerAmount;
            }
        }
    }

	/// <summary>
	/// Sets the killer data.
	/// </summary>
	private void SetKiller()
	{
		PhotonPlayer killer = GetKiller ();
		string PropertyKey = "ManKilled";

        if (killer != null && killer.customProperties.ContainsKey (PropertyKey) && (int)killer.customProperties [PropertyKey] > 0) 
		{
			killAmount = (int)killer.customProperties[PropertyKey] * BManConstants.MAN_KILLED_MULTIPLIER;
			totalManKiledHead_Text.text = "The Killer : " + killer.name;
			totalManKiledValue_Text.text = (int)killer.customProperties[PropertyKey] + " * " + BManConstants.MAN_KILLED_MULTIPLIER +" = " + killAmount;

            if (killer.customProperties.ContainsKey("Profile_Picture_URL") && killer.customProperties["Profile_Picture_URL"] != string.Empty)
            {
                StartCoroutine(LoadAndSetProfilePicture(killer.customProperties["Profile_Picture_URL"].ToString(), killer_Image));
            }
            else
            {
                killer_Image.texture = unknownPhoto;
            }
        }else
        {
			totalManKiledHead_Text.text = "The Killer : N/A";
			totalManKiledValue_Text.text = "0";
		}

        if (!GameManager.Instance.IsPlayAsGuest)
        {
            if (killer == PhotonNetwork.player)
            {
                DataManager.Instance.UserData.UserCoins += killAmount;
            }
        }
    }

	/// <summary>
	/// Gets the bricks broker.
	/// </summary>
	/// <returns>The bricks broker.</returns>
	private PhotonPlayer GetBricksBroker()
	{
		PhotonPlayer bricksBroker = null;
		foreach(PhotonPlayer player in PhotonNetwork.playerList)
		{
            if (bricksBroker == null && player.customProperties != null && player.customProperties.ContainsKey("BricksBroken"))
            {
                bricksBroker = player;
            }else
                if(player.customProperties != null && player.customProperties.ContainsKey("BricksBroken") && (int)player.customProperties["BricksBroken"] > (int)bricksBroker.customProperties["BricksBroken"])
            {
                bricksBroker = player;
            }
		}

		return bricksBroker;
	}

	/// <summary>
	/// Gets the killer.
	/// </summary>
	/// <returns>The killer.</returns>
	private PhotonPlayer GetKiller()
	{
        PhotonPlayer killer = null;
		foreach(PhotonPlayer player in PhotonNetwork.playerList)
		{
            if (killer == null && player.customProperties != null && player.customProperties.ContainsKey("ManKilled"))
            {
                killer = player;
			}else
                if(player.customProperties != null && player.customProperties.ContainsKey("ManKilled") && (int)player.customProperties["ManKilled"] > (int)killer.customProperties["ManKilled"])
            {
                killer = player;
			}
		}
		return killer;
	}

	/// <summary>
	/// Gets the power sucker.
	/// </summary>
	/// <returns>The power sucker.</returns>
	private PhotonPlayer GetPowerSucker()
	{
		PhotonPlayer powerSucker = null;
		foreach(PhotonPlayer player in PhotonNetwork.playerList)
		{
            if (powerSucker == null && player.customProperties != null && player.customProperties.ContainsKey("PowerUpsCollected"))
            {
                powerSucker = player;
			}else
                if(player.customProperties != null && player.customProperties.ContainsKey("PowerUpsCollected") && (int)player.customProperties["PowerUpsCollected"] > (int)powerSucker.customProperties["PowerUpsCollected"])
            {
                powerSucker = player;
			}
		}
		return powerSucker;
	}

    /// <summary>
    /// Loads the and set profile picture.
    /// </summary>
    /// <returns>The and set profile picture.</returns>
    /// <param name="profileLink">Profile link.</param>
    /// <param name="targetImage">Target image.</param>
    private IEnumerator LoadAndSetProfilePicture(string profileLink, RawImage targetImage)
    {
        WWW w = new WWW(profileLink);
        yield return w;
        if (w.error == null && w.texture != null)
        {
            targetImage.texture = w.texture;
        }
    }

	/// <summary>
	/// Ons the quit.
	/// </summary>
	public void OnQuit()
	{
		//Sanity Method.
		HideView ();

		GridGenerator.Instance.ClearLevelData ();
		PhotonNetwork.LeaveRoom ();

		GUIManager.Instance.bottomBarView.ShowView ();
		GUIManager.Instance.topBarView.HideView ();
		GUIManager.Instance.topBarView.ShowView (TopBarContent.MAIN_MENU);
		GUIManager.Instance.mainView.ShowView ();
	}

	/// <summary>
	/// Ons the jo i other game.
	/// </summary>
	public void OnJoiOtherGame()
	{
		//Sanity Method.
		HideView ();

		GridGenerator.Instance.ClearLevelData ();
		PhotonNetwork.LeaveRoom ();

		GUIManager.Instance.topBarView.HideView ();
		GUIManager.Instance.topBarView.ShowView (TopBarContent.MAIN_MENU);
		GUIManager.Instance.mainView.ShowView ();
		GUIManager.Instance.betSelectionView.ShowView ();
	}
}
