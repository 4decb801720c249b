/*
 * One row in a Wi-Fi game list, showing a network's name, mode and coin fee, and raising a join
 * request when the player can afford the fee.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Bomberman.UI
{
    public class WifiListItem : BaseView
    {
        public Text ssidLabel;
        public Text textRequiredCoin;
        public SSIDTemplate ssidTemplate;

        private System.Action submitAction;

        public void SetInfo(SSIDTemplate ssidTemplate, System.Action action)
        {
            this.ssidTemplate = ssidTemplate;
            // For example, a template named "Room" in TEAM mode shows "Room-Team"; any other mode
            // shows "-Individual".
            ssidLabel.text = ssidTemplate.name + (ssidTemplate.mode == MultiplayerGameMode.TEAM ? "-Team" : "-Individual");
            textRequiredCoin.text = ssidTemplate.fee.ToString();
            submitAction = action;
        }

        public void OnConnect()
        {
            // Coins are only compared with the fee here and are not deducted. The join event is
            // raised with the SSID, and then the callback passed to SetInfo runs.
            if (PlayerData.Instance.PlayerProgress.Coins >= ssidTemplate.fee)
            {
                WifiListView.RaiseOnJoinWIFI(ssidTemplate.ssid);
                submitAction();
            }
            else
            {
                UIManager.Instance.messageView.ShowView("Not enough coins");
            }
        }
    }

}
