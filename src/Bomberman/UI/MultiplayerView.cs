/*
 * Handles the multiplayer menu buttons. Each create or join handler first shows an update prompt
 * and stops when the game needs updating. It then returns quietly if the hotspot permission is
 * missing. Otherwise it records whether this device will host and opens the random hero picker.
 * The picker's callback continues the flow: joining connects to a hotspot, while team and
 * individual hosting go on to their entry-fee views. Hosting also sets the game mode before the
 * picker opens, so later views read the chosen mode.
 */
using TAG;
using TAG.LocalNetwork.Peer2Peer;
using UnityEngine;

namespace Bomberman.UI
{
    public class MultiplayerView : BaseView
    {
        public GameObject playButton;
        /// <summary>
        /// True when this device creates a room, false when it joins; set just before the hero
        /// picker opens.
        /// </summary>
        public bool isServer = false;

        public void ResetPanel() {
            playButton.SetActive(true);
        }

        private void OnHeroSelectedForJoin() {
            WifiManager.Instance.OnJoinHotSpot();
        }

        private void OnHeroSelectedForTeam() {
            UIManager.Instance.teamModeEntryFeeView.ShowView();
        }

        private void OnHeroSelectedForIndividual() {
            UIManager.Instance.offlineEntryFeeView.ShowView();
        }

        private void ShowUpdateMessage() {
            // Confirming the prompt runs OnUpdate, which opens the store page.
            UIManager.Instance.messageView.ShowViewWithAction("Please update game first.\nUpdate now?", OnUpdate, null);
        }

        private void OnUpdate() {
            Application.OpenURL(BManConstants.GOOGLE_PLAY_STORE_URL);
        }

        public void OnOffLinePlay() {
            UIManager.Instance.offLineGameOptionsView.ShowView();
        }

        public void OnJoinRoom() {
            if (GlobalConfig.IsUpdateRequiredForMultiplayer()) {
                ShowUpdateMessage();
                return;
            }
            if (!WifiManager.Instance.HasRequiredPermissionForJoinHotspot())
                return;

            isServer = false;
            UIManager.Instance.randomHeroView.ShowView(RandomHeroViewType.MULTIPLAYER, OnHeroSelectedForJoin, null);
        }

        public void OnCreateRoomTeam() {
            if (GlobalConfig.IsUpdateRequiredForMultiplayer()) {
                ShowUpdateMessage();
                return;
            }
            if (!WifiManager.Instance.HasRequiredPermissionForCreateHotspot())
                return;

            isServer = true;
            GameManager.Instance.multiplayerGameMode = MultiplayerGameMode.TEAM;
            UIManager.Instance.randomHeroView.ShowView(RandomHeroViewType.MULTIPLAYER, OnHeroSelectedForTeam, null);
        }

        public void OnCreateRoomIndividual() {
            if (GlobalConfig.IsUpdateRequiredForMultiplayer()) {
                ShowUpdateMessage();
                return;
            }
            if (!WifiManager.Instance.HasRequiredPermissionForCreateHotspot())
                return;

            isServer = true;
            GameManager.Instance.multiplayerGameMode = MultiplayerGameMode.DEATH_MODE;
            UIManager.Instance.randomHeroView.ShowView(RandomHeroViewType.MULTIPLAYER, OnHeroSelectedForIndividual, null);
        }
    }
}
