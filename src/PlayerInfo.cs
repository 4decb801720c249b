/*
 * The name tag over a bomber: GameManager hands it one of UIManager's name labels, the Set
 * methods write the name into it and colour it by player (MultiPlayerGameManager.colors) or by
 * team (blue 0, red 1, as CrownTakenView), and the label follows the bomber.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerInfo : MonoBehaviour
{
    public Text playerName;
    public int teamID;
    public Vector3 offset = new Vector3(0f, 6f, 0f);

    void LateUpdate()
    {
        if (playerName != null)
        {
            playerName.transform.position = transform.position + offset;
        }
    }

    public void ShowPlayerName(bool show)
    {
        playerName.enabled = show;
    }

    public void SetNameForLevel(string userName, int playerIndex, bool isAI = false)
    {
        SetName(isAI ? userName + " " + playerIndex : userName, MultiPlayerGameManager.Instance.colors[playerIndex]);
    }

    public void SetNameForDeathMode(string userName, int playerIndex)
    {
        SetName(userName, MultiPlayerGameManager.Instance.colors[playerIndex]);
    }

    public void SetNameForTeamMode(string userName, int playerIndex, int teamID)
    {
        this.teamID = teamID;
        SetName(userName, teamID == 0 ? Color.blue : Color.red);
    }

    public void SetBonusLevelPlayerName(string userName, int playerIndex)
    {
        SetName(userName, MultiPlayerGameManager.Instance.colors[playerIndex]);
    }

    private void SetName(string userName, Color color)
    {
        playerName.text = userName;
        playerName.color = color;
        ShowPlayerName(true);
    }
}
