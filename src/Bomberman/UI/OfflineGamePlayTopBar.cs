/*
 * Runs the in-match top bar for local-network multiplayer. Each frame it shows live and killed
 * player counts, and it drives per-mode countdowns as coroutines started by name. It reacts to
 * GameManager and NetworkManager static events, subscribed in OnEnable and removed in OnDisable.
 * When a game stops it offers a rematch, pays out coins by mode and saves player data; a rematch
 * goes through OnConfirmYes and then OnHeroSelect, which reopens the room. Countdowns are started
 * and stopped by name string, so those strings must match the method names exactly.
 */
using System.Collections;
using System.Collections.Generic;
using TAG.LocalNetwork.Peer2Peer;
using UnityEngine;
using UnityEngine.UI;

namespace Bomberman.UI
{
    public class OfflineGamePlayTopBar : BaseView
    {
        public TopBarView topBarView;

        public Text titleText;
        public GameObject timeLeftBox;
        public Text timeLeftText;
        public Text speciaPowerInfo;
        public Text playingText;
        public Text killedText;
        public GameObject goCrownHolder;
        public Text textCrownHolder;

        /// <summary>
        /// True while GameRestarThread counts down. The respawn handler reads it so the respawn
        /// timer does not write titleText over the restart countdown.
        /// </summary>
        private bool isGameRestartThreadRunnig = false;
        #region BaseView
        /// <summary>
        /// Resets the restart flag first, because a restart countdown cut short never reaches its
        /// own reset at the end. It then starts the mode timer, subscribes to the static events and
        /// clears the info text.
        /// </summary>
        private void OnEnable()
        {
            isGameRestartThreadRunnig = false;
            Init();
            NetworkManager.onNetworkDisconnectFromServer += NetworkManager_onNetworkDisconnectFromServer;
            GameManager.onGameStop += GameManager_onGameStop;
            GameManager.onGameStart += GameManager_onGameStart;
            GameManager.onRespwanThreadStart += GameManager_onRespwanThreadStart;
            SetInfo(string.Empty);
        }

        /// <summary>
        /// When a new game starts, this clears the special power text, restarts the mode countdown
        /// through Init and hides the game state panel that the respawn-mode timer shows when time
        /// runs out.
        /// </summary>
        void GameManager_onGameStart()
        {
            SetInfo(string.Empty);
            Init();
            GUIManager.Instance.offlineGameStateView.HideView();
        }

        /// <summary>
        /// Removes every handler added in OnEnable, so a disabled bar no longer reacts to the
        /// static events.
        /// </summary>
        private void OnDisable()
        {
            NetworkManager.onNetworkDisconnectFromServer -= NetworkManager_onNetworkDisconnectFromServer;
            GameManager.onGameStop -= GameManager_onGameStop;
            GameManager.onGameStart -= GameManager_onGameStart;
            GameManager.onRespwanThreadStart -= GameManager_onRespwanThreadStart;
        }
        /// <summary>
        /// Recomputes the counts every frame, with killed equal to connected players minus live
        /// ones. For example, 4 connected and 3 alive show PLAYING : 3 and KILLED : 1.
        /// </summary>
        private void Update()
        {
            int liveCount = GetLiveCount();
            playingText.text = "PLAYING : " + liveCount;
            killedText.text = "KILLED : " + (MultiPlayerGameManager.Instance.networkConnectedPlayers.Count - liveCount);
        }
        /// <summary>
        /// Counts entries of GameManager.connectedPlayers that are non-null and not killed; null
        /// entries are not counted as alive.
        /// </summary>
        public int GetLiveCount()
        {
            int count = 0;
            foreach (BomberManPhoton player in GameManager.Instance.connectedPlayers)
            {
                if (player != null && !player.isKilled)
                {
                    count++;
                }
            }
            return count;
        }
        #endregion

        #region View Events
        void OnMessageOk()
        {
            GoToMainMenu();
        }
        /// <summary>
        /// Rematch path. Only when coins cover the entry fee does it open the random hero picker,
        /// with OnHeroSelect as its callback and the leave action of the joining view for the mode.
        /// It then shows that joining view, for death mode or team mode only. In any other mode
        /// neither view opens, but the top bar is still hidden. No coins are deducted here.
        /// </summary>
        public void OnConfirmYes()
        {
            if (PlayerData.Instance.PlayerProgress.Coins >= GameManager.Instance.entryFee)
            {
                if (GameManager.Instance.multiplayerGameMode == MultiplayerGameMode.DEATH_MODE)
                {
                    UIManager.Instance.randomHeroView.ShowView(RandomHeroViewType.MULTIPLAYER, OnHeroSelect, UIManager.Instance.offlineGameJoiningView.OnLeaveGameClick);
                    UIManager.Instance.offlineGameJoiningView.ShowView();
                }
                else if (GameManager.Instance.multiplayerGameMode == MultiplayerGameMode.TEAM)
                {
                    UIManager.Instance.randomHeroView.ShowView(RandomHeroViewType.MULTIPLAYER, OnHeroSelect, UIManager.Instance.offlineGameTeamJoiningView.OnLeaveGameClick);
                    UIManager.Instance.offlineGameTeamJoiningView.ShowView();
                }
                GUIManager.Instance.topBarView.HideView();
            }
            else
            {
                UIManager.Instance.messageView.ShowView("Not enough coins");
            }
        }

        /// <summary>
        /// Runs after a hero is picked. It opens the room, then sends this peer's id with its name,
        /// hero type, upgrade level and team id.
        /// </summary>
        void OnHeroSelect()
        {
            MultiPlayerGameManager.Instance.OpenRoom();
            MultiPlayerGameManager.Instance.SendMyNetworkNames(Network.player.ToString(), new BManNetworkPlayer() { playerName = PlayerData.Instance.UserName, playerType = GameManager.Instance.pType, upgradeLevel = PlayerSelectionView.UpgradeLevel, teamID = GameManager.Instance.localPlayerTeamId });
        }

        public void OnConfirmNo()
        {
            GoToMainMenu();
        }
        #endregion
        /// <summary>
        /// Full teardown to the main menu. It disconnects, stops blinking and clears the running
        /// flag. It restores Time.timeScale to 1 so the menu runs at normal speed, clears the level
        /// grid, shows the main view and resets the hotspot.
        /// </summary>
        public void GoToMainMenu()
        {
            GUIManager.Instance.topBarView.HideView();
            NetworkManager.Instance.DisconnectFromNetwork();
            GUIManager.Instance.blinkingView.StopBlinking();
            GameManager.Instance.isGameRunning = false;
            Time.timeScale = 1;
            HideView();
            GridGenerator.Instance.ClearLevelData();
            UIManager.Instance.mainView.ShowView();
            WifiManager.Instance.ResetWifiHotspot();
        }
        /// <summary>
        /// Game-over handler. In team mode winnerViewID holds the winning team, and 0 reads as team
        /// one. Otherwise it is a player view id, turned into a string key to look up the winner's
        /// name. Every branch offers a rematch with the same yes and no handlers.
        /// </summary>
        void GameManager_onGameStop(bool itsTie, int winnerViewID)
        {
            if (GameManager.Instance.multiplayerGameMode == MultiplayerGameMode.TEAM)
            {
                if (itsTie)
                {
                    UIManager.Instance.confirmationView.ShowView("Its tie.\nRematch?", OnConfirmYes, OnConfirmNo);
                }
                else
                {
                    UIManager.Instance.confirmationView.ShowView(winnerViewID == 0 ? "Team One Win The Game.\nRematch?" : "Team Two Win The Game.\nRematch?", OnConfirmYes, OnConfirmNo);
                }
            }
            else
            {
                if (itsTie)
                {
                    UIManager.Instance.confirmationView.ShowView("Its tie.\nRematch?", OnConfirmYes, OnConfirmNo);
                }
                else
                {
                    UIManager.Instance.confirmationView.ShowView(MultiPlayerGameManager.Instance.networkConnectedPlayers["" + winnerViewID].playerName + " won the game.\nRematch?", OnConfirmYes, OnConfirmNo);
                }
            }
            // Stops the death-mode timer so grid filling does not start after the game has ended,
            // then pays out.
            StopCoroutine("DeathModeGameTimeLimitThread");
            WinAmountCalculation(itsTie, winnerViewID);
        }

        /// <summary>
        /// Pays coins only when there is an entry fee, and the pot is the fee times the connected
        /// players. With a fee of 100 and 4 players the pot is 400. A tie pays 80 in either mode,
        /// and an individual win pays 320. A team win pays 70 percent of the pot split over active
        /// team players, so 140 each with 2 players, plus 10 percent (40) to the crown holder.
        /// Amounts are truncated to int before they are added.
        /// </summary>
        void WinAmountCalculation(bool itsTie, int winnerViewID)
        {
            if (GameManager.Instance.entryFee <= 0)
            {
                return;
            }
            int totalwinCoins = GameManager.Instance.entryFee * MultiPlayerGameManager.Instance.networkConnectedPlayers.Count;
            if (GameManager.Instance.multiplayerGameMode == MultiplayerGameMode.TEAM)
            {
                if (itsTie)
                {
                    PlayerData.Instance.PlayerProgress.Coins += (int)(GameManager.Instance.entryFee * 0.8f);
                    Debug.Log(string.Format("Team Tie Entryfee : {0} Win : {1}", GameManager.Instance.entryFee, (int)(GameManager.Instance.entryFee * 0.8f)));
                }
                else if (GameManager.Instance.localPlayerTeamId == winnerViewID)
                {
                    float myWinCoins = 0;
                    // The crown bonus goes only to the local player whose view id matches the
                    // crown holder's.
                    if (GameManager.Instance.localPlayerViewID == GameManager.Instance.crownPlayerViewID)
                    {
                        myWinCoins += (totalwinCoins * 0.1f);
                    }
                    int teamPlayerCount = GameManager.Instance.GetTeamActivePlayers(GameManager.Instance.localPlayerTeamId);
                    // A zero team count skips the shared split, which avoids dividing by zero; the
                    // crown bonus still applies.
                    if (teamPlayerCount != 0)
                    {
                        myWinCoins += ((totalwinCoins * 0.7f) / teamPlayerCount);
                    }
                    PlayerData.Instance.PlayerProgress.Coins += (int)myWinCoins;
                    Debug.Log(string.Format("Team win Entryfee : {0} TeamCount : {1} Win : {2}", GameManager.Instance.entryFee,teamPlayerCount,myWinCoins));
                }
            }
            else
            {
                if (itsTie)
                {
                    PlayerData.Instance.PlayerProgress.Coins += (int)(GameManager.Instance.entryFee * 0.8f);
                    Debug.Log(string.Format("Individual Tie Entryfee : {0} Win : {1}", GameManager.Instance.entryFee, (int)(GameManager.Instance.entryFee * 0.8f)));
                }
                else if (GameManager.Instance.localPlayerViewID == winnerViewID)
                {
                    PlayerData.Instance.PlayerProgress.Coins += (int)(totalwinCoins * 0.8f);
                    Debug.Log(string.Format("Individual Win Entryfee : {0} Win : {1}", GameManager.Instance.entryFee, (int)(totalwinCoins * 0.8f)));
                }
            }
            // Runs whenever the entry fee is positive, even when the local player lost and nothing
            // was added.
            FirebaseManager.Instance.UpdatePlayerData();
        }

        /// <summary>
        /// When the server connection is lost, this first hides any pending rematch prompt, then
        /// tears down to the main menu and shows the disconnect message.
        /// </summary>
        void NetworkManager_onNetworkDisconnectFromServer(NetworkDisconnection info)
        {
            UIManager.Instance.confirmationView.HideView();
            GoToMainMenu();
            UIManager.Instance.messageView.ShowView("Disconnected from server.");
        }

        /// <summary>
        /// Leave path confirmed from OnBack. It stops the restart countdown by name, disconnects,
        /// clears the level, then reloads the first scene with Application.LoadLevel(0).
        /// </summary>
        public void OnLeaveConfirmation()
        {
            StopCoroutine("GameRestarThread");
            GUIManager.Instance.topBarView.HideView();
            NetworkManager.Instance.DisconnectFromNetwork();
            GridGenerator.Instance.ClearLevelData();
            GameManager.Instance.isGameRunning = false;
            GUIManager.Instance.offlineGameOptionsView.ShowView();
            Application.LoadLevel(0);
        }

        public void OnBack()
        {
            // Only the yes choice gets a handler.
            GUIManager.Instance.confirmationView.ShowView("Are u sure u wan't leave game ? ", OnLeaveConfirmation, null);
        }

        public void OnControl()
        {
            GUIManager.Instance.inputSettingView.ShowView();
        }

        /// <summary>
        /// Stops every coroutine on this bar (mode timers, respawn timer, restart countdown) and on
        /// GameManager. It then schedules a 10-second restart, which is skipped when no peers are
        /// connected.
        /// </summary>
        public void StartGameRestartThread()
        {
            StopAllCoroutines();
            GameManager.Instance.StopAllCoroutines();
            if (Network.connections.Length > 0)
            {
                StartCoroutine("GameRestarThread", 10);
            }
        }

        public void SetInfo(string info)
        {
            speciaPowerInfo.text = info;
        }

        /// <summary>
        /// Starts the countdown for the current mode from GameManager.respawnModeGameTime,
        /// truncated to whole seconds. Respawn mode uses GameTimeLimitThread, while death and team
        /// modes both use DeathModeGameTimeLimitThread. Each is stopped by name before it restarts,
        /// so a repeat call does not leave a second countdown running.
        /// </summary>
        void Init()
        {
            titleText.text = "BomberMan";
            if (GameManager.Instance.multiplayerGameMode==MultiplayerGameMode.RESPAWN_MODE)
            {
                StopCoroutine("GameTimeLimitThread");
                StartCoroutine("GameTimeLimitThread", (int)GameManager.Instance.respawnModeGameTime);
                timeLeftBox.SetActive(true);
            }
            else if (GameManager.Instance.multiplayerGameMode == MultiplayerGameMode.DEATH_MODE)
            {
                StopCoroutine("DeathModeGameTimeLimitThread");
                StartCoroutine("DeathModeGameTimeLimitThread", (int)GameManager.Instance.respawnModeGameTime);
                timeLeftBox.SetActive(true);
            }
            else if (GameManager.Instance.multiplayerGameMode == MultiplayerGameMode.TEAM)
            {
                StopCoroutine("DeathModeGameTimeLimitThread");
                StartCoroutine("DeathModeGameTimeLimitThread", (int)GameManager.Instance.respawnModeGameTime);
                timeLeftBox.SetActive(true);
            }
        }



        /// <summary>
        /// Shows the seconds left once per second; starting from 10, it shows 10 down to 1 over ten
        /// seconds. It then restores the title and hides the message view. Only the server restarts
        /// the match, and only if peers are still connected.
        /// </summary>
        IEnumerator GameRestarThread(int seconds)
        {
            isGameRestartThreadRunnig = true;
            while (seconds > 0)
            {
                titleText.text = "Game restart in " + seconds + " seconds";
                seconds--;
                yield return new WaitForSeconds(1);
            }
            titleText.text = "BomberMan";
            GUIManager.Instance.messageView.HideView();
            if (Network.isServer)
            {
                if (Network.connections.Length > 0)
                {
                    MultiPlayerGameManager.Instance.StartLocalGame();
                }
                else
                {
                    UIManager.Instance.messageView.ShowView("Sorry no user connected.");
                }
            }
            isGameRestartThreadRunnig = false;
        }
        /// <summary>
        /// Respawn-mode timer. When it reaches zero it shows the game state panel and starts the
        /// restart countdown.
        /// </summary>
        IEnumerator GameTimeLimitThread(int seconds)
        {
            while (seconds > 0)
            {
                timeLeftText.text = "TIME :  " + seconds;
                seconds--;
                yield return new WaitForSeconds(1);
            }
            GUIManager.Instance.offlineGameStateView.ShowView();
            StartGameRestartThread();
        }
        /// <summary>
        /// Death-mode and team-mode timer. When it reaches zero it starts filling the grid and
        /// schedules no restart.
        /// </summary>
        IEnumerator DeathModeGameTimeLimitThread(int seconds)
        {
            while (seconds > 0)
            {
                timeLeftText.text = "TIME :  " + seconds;
                seconds--;
                yield return new WaitForSeconds(1);
            }
            GridGenerator.Instance.StartGridFilling();          
        }
        /// <summary>
        /// Shows the respawn wait in the title each second, then restores the default title.
        /// </summary>
        IEnumerator RespwanThreadTimer(int seconds)
        {
            while (seconds > 0)
            {
                titleText.text = "Player respwan in " + seconds + " seconds";
                seconds--;
                yield return new WaitForSeconds(1);
            }
            titleText.text = "BomberMan";          
        }

        /// <summary>
        /// Skips the respawn timer while a restart countdown is running and stops every GameManager
        /// coroutine instead.
        /// </summary>
        void GameManager_onRespwanThreadStart(int seconds)
        {
            if (!isGameRestartThreadRunnig)
            {
                StartCoroutine(RespwanThreadTimer(seconds));
            }
            else
            {
                GameManager.Instance.StopAllCoroutines();
            }
        }
    }
}
