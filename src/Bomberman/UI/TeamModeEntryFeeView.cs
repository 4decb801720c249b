/*
 * Checks the coin balance against a team-mode entry fee and, if it is enough, records the fee and
 * starts a Wi-Fi hotspot.
 */
using UnityEngine;

namespace Bomberman.UI
{
    public class TeamModeEntryFeeView : BaseView
    {
        public void OnEntryFees(int fee)
        {
            // Coins are only checked here. The fee is stored in GameManager.entryFee and nothing
            // is deducted, and the view closes before the hotspot is created.
            if (PlayerData.Instance.PlayerProgress.Coins >= fee)
            {
                GameManager.Instance.entryFee = fee;
                OnClose();
                WifiManager.Instance.OnCreateHotSpot();
            }
            else
            {
                UIManager.Instance.messageView.ShowView("Not enough coins");
            }
        }

        public void OnClose()
        {
            HideView();
        }
    }
}
