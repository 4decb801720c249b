/*
 * Lets the player pick an offline match entry fee. If the player can afford it, the fee is stored
 * on the game manager before the hotspot is created; otherwise a message is shown.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Bomberman.UI
{
    public class OfflineEntryFeeView : BaseView
    {
        public OfflineEntryFeeView()
        {

        }
        public void OnEntryFees(int fee)
        {
            // A fee equal to the coin balance is accepted.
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
