/*
 * Fills one row of a player list. The PhotonPlayer overload reads the player's custom properties
 * to set the name, three power-up bars and the win statistics. It also keeps the UserID so
 * OnProfile can open that profile. The other overload shows a hero sprite and shows a team-switch
 * button only on the server. OnChangeTeam passes the stored ID on to the team joining view.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Bomberman.UI;

public class TeamPlayerItem : MonoBehaviour
{
    public Text textNo;
    public Text textName;
    public Image[] powerUps;
    public Text gamesWon_Text;
    public Text gamesPlayed_Text;
    public Text gamesWinPer_Text;
    public Image playerImage;
    string profileID;

    public Button buttonTeam0to1;
    public Button buttonTeam1to0;
    public GameObject goHeroNotSelected;

    public string ID;

    public void SetPlayerInfo(int no, string name, Sprite player,string ID,int teamID)
    {
       this. ID = ID;
        textName.text = name;
        playerImage.sprite = player;

        // On the server, a team 0 player gets the 0-to-1 button and a team 1 player the 1-to-0
        // button; clients see neither button.
        buttonTeam0to1.gameObject.SetActive(Network.isServer && teamID==0);
        buttonTeam1to0.gameObject.SetActive(Network.isServer && teamID == 1);
    }

    public void SetPlayerInfo(PhotonPlayer player)
    {
        ExitGames.Client.Photon.Hashtable property = player.customProperties;
        // The custom properties must contain UserID, because ToString is called on its value.
        profileID= property["UserID"].ToString();
        textName.text =""+player.name;
        SetPowerUps(property);
        SetPlayerStatestics(property);
    }


    public void SetVisualsForHeroSelected(bool isHeroSelected)
    {
        // Without a hero the team buttons are locked and the not-selected marker is shown.
        if (isHeroSelected)
        {
            buttonTeam0to1.interactable = true;
            buttonTeam1to0.interactable = true;
            goHeroNotSelected.SetActive(false);
        }
        else
        {
            buttonTeam0to1.interactable = false;
            buttonTeam1to0.interactable = false;
            goHeroNotSelected.SetActive(true);
        }
    }

    public void SetPlayerStatestics(ExitGames.Client.Photon.Hashtable property)
    {
        if (property != null)
        {
            if (property.ContainsKey("TotalGamesWon"))
            {
                // The values are unboxed as int, so they must be stored as int.
                gamesWon_Text.text = "GAMES WON : "+(int)property["TotalGamesWon"];
            }
            if (property.ContainsKey("TotalGamesPlayed"))
            {
                gamesPlayed_Text.text = "PLAYED : " + (int)property["TotalGamesPlayed"];
            }
            // The count is multiplied as a float before dividing, so 3 won out of 4 played shows
            // WIN % : 75; with no game played, or a count missing, it shows N/A.
            if (property.ContainsKey("TotalGamesWon") && property.ContainsKey("TotalGamesPlayed") && (int)property["TotalGamesPlayed"] > 0)
                gamesWinPer_Text.text = "WIN % : "+((int)property["TotalGamesWon"]*100.0f)/(int)property["TotalGamesPlayed"];
            else
                gamesWinPer_Text.text = "WIN % : N/A";
        }
        else
        {
            gamesWon_Text.text = "GAMES WON : N/A";
            gamesPlayed_Text.text = "PLAYED : N/A";
            gamesWinPer_Text.text = "WIN % : N/A";
        }

    }
    public void SetPowerUps(ExitGames.Client.Photon.Hashtable property)
    {

        int flame = 0;
        int bomb = 0;
        int speed = 0;

        if (property != null)
        {
            if (property.ContainsKey("InitialSpeed"))
            {
                speed = (int)property["InitialSpeed"];
            }

            if (property.ContainsKey("InitialBomb"))
            {
                bomb = (int)property["InitialBomb"];
            }

            if (property.ContainsKey("InitialFlame"))
            {
                flame = (int)property["InitialFlame"];
            }
        }
        // Each stat fills a quarter of its bar, so 2 bombs gives 0.5. Mathf.Lerp clamps, so 4 or
        // more fills the bar, and a missing key leaves it empty.
        powerUps [0].fillAmount = Mathf.Lerp (0.0f, 1.0f, flame / 4.0f);
        powerUps[1].fillAmount = Mathf.Lerp (0.0f, 1.0f, bomb / 4.0f);
        powerUps [2].fillAmount = Mathf.Lerp (0.0f, 1.0f, speed / 4.0f);
    }


    public void OnProfile()
    {
        GUIManager.Instance.playerProfileView.ShowView(profileID);
    }

    public void OnChangeTeam()
    {
        Bomberman.UI.UIManager.Instance.offlineGameTeamJoiningView.ChangeTeam(ID);
    }
}
