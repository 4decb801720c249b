/*
 * Fills one player row, either from a name and sprite or from a Photon player's custom properties,
 * showing the name, game statistics and three power-up bars. The Photon path also stores the
 * player's UserID property, which OnProfile passes to the profile view. Missing statistics show
 * N/A, and missing power-ups count as zero.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Bomberman;

public class PlayerItem : MonoBehaviour
{
    public Text textName;
    public Image[] powerUps;
    public Text gamesWon_Text, gamesPlayed_Text, gamesWinPer_Text;
    public Image playerImage;
    /// <summary>
    /// Set only by SetPlayerInfo(PhotonPlayer); until then OnProfile passes null.
    /// </summary>
    string profileID;
    public GameObject goHeroNotSelected;

    public void SetPlayerInfo(int no, string name, Sprite player)
    {

        textName.text = name;
        playerImage.sprite = player;
    }

    public void SetPlayerInfo(PhotonPlayer player)
    {
        ExitGames.Client.Photon.Hashtable prop = player.customProperties;
        // The UserID property's value is stored as a string for OnProfile.
        profileID = prop["UserID"].ToString();
        textName.text = string.Empty + player.name;
        SetPowerUps(prop);
        SetPlayerStatestics(prop);
    }

    public void SetVisualsForHeroSelected(bool isHeroSelected)
    {
        if(isHeroSelected)
        {
            goHeroNotSelected.SetActive(false);
        }
        else
        {
            goHeroNotSelected.SetActive(true);
        }
    }

    public void SetPlayerStatestics(ExitGames.Client.Photon.Hashtable property)
    {
        if (property != null)
        {
            if (property.ContainsKey("TotalGamesWon"))
            {
                // The casts unbox the property values, which works only when they were stored as
                // int.
                gamesWon_Text.text = "GAMES WON : " + ((int)property["TotalGamesWon"]);
            }

            if (property.ContainsKey("TotalGamesPlayed"))
            {
                gamesPlayed_Text.text = "PLAYED : " + ((int)property["TotalGamesPlayed"]);
            }

            // The percentage needs both keys and at least one game played, which avoids dividing
            // by zero. The float math gives e.g. 3 won of 8 played as 37.5.
            if (property.ContainsKey("TotalGamesWon") && property.ContainsKey("TotalGamesPlayed") && (int)property["TotalGamesPlayed"] > 0)
                gamesWinPer_Text.text = "WIN % : " + ((int)property["TotalGamesWon"] * 100f / (int)property["TotalGamesPlayed"]);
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
        int noOfFlames = 0;
        int noOfBombs = 0;
        int noOfSpeed = 0;
        if (property != null)
        {
            if (property.ContainsKey("InitialSpeed"))
            {
                noOfSpeed = (int)property["InitialSpeed"];
            }

            if (property.ContainsKey("InitialBomb"))
            {
                noOfBombs = (int)property["InitialBomb"];
            }

            if (property.ContainsKey("InitialFlame"))
            {
                noOfFlames = (int)property["InitialFlame"];
            }
        }

        // Each count fills a quarter of its bar, and Mathf.Lerp clamps, so 2 fills half and 4 or
        // more fills it completely. Index 0 is flames, 1 bombs and 2 speed.
        powerUps[0].fillAmount = Mathf.Lerp(0, 1, noOfFlames / 4f);
        powerUps[1].fillAmount = Mathf.Lerp(0, 1, noOfBombs / 4f);
        powerUps[2].fillAmount = Mathf.Lerp(0, 1, noOfSpeed / 4f);
    }

    public void OnProfile()
    {
        GUIManager.Instance.playerProfileView.ShowView(profileID);
    }
}
