/*
 * Shows a kill ranking of the connected players when the panel opens.
 */
using System.Collections.Generic;
using System.Linq;
using TAG;
using UnityEngine;
using UnityEngine.UI;

public class OfflineGamePlayState : BaseView
{
    public Text rankingContent_Text;

    public void OnOk() {
        HideView();
    }

    public void ShowView() {
        List<BomberManPhoton> internalPlayerList = GameManager.Instance.connectedPlayers;
        // OrderByDescending returns a new list, so the shared list keeps its order. Kills of 3, 5
        // and 1 give rows numbered 1 to 3 for 5, 3 and 1.
        internalPlayerList = internalPlayerList.OrderByDescending(x => x.playerKilledByMe).ToList();

        string content = string.Empty;
        for (int i = 0; i < internalPlayerList.Count; i++) {
            content += "" + (i + 1) + " : " + internalPlayerList[i].playerInfo.playerName.text + " = " + internalPlayerList[i].playerKilledByMe + "\n";
        }

        rankingContent_Text.text = content;
        base.ShowView();
    }
}
