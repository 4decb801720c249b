/*
 * Runs the in-game HUD: the zone title, a kill counter and a countdown. While enabled it listens
 * to LevelManager: a level start begins a LevelTimerView countdown when the level has a time
 * limit, status updates redraw the kill count, and a level over stops the timer. A countdown that
 * ends while the game is running raises time-over and shows the time-over view. OnMainMenu pauses
 * with Time.timeScale 0 and asks for confirmation, and either answer sets the time scale back to
 * 1.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using Bomberman;

namespace Bomberman.UI
{
    public class ZoneGamePlayView : BaseView
    {
        public Text title;
        public List<string> zoneNames;
        public Text levelTime_Text, noOfKilled_Text;
        /// <summary>
        /// Whole seconds elapsed in the current countdown, updated every frame by LevelTimerView.
        /// </summary>
        public int levelTime;
        private void LevelManager_onLevelStatusUpdate(LevelConfig currentLevelStatus, LevelConfig targetLevel)
        {
            if (GameManager.Instance.isGameRunning)
            {
                // The counter appears only when the target asks for kills, and it turns green once
                // the count reaches the target, e.g. 2/3 is red and 3/3 is green.
                if (targetLevel.killNoOfOpponents > 0)
                {
                    noOfKilled_Text.gameObject.SetActive(true);

                    if (currentLevelStatus.killNoOfOpponents >= targetLevel.killNoOfOpponents)
                    {
                        noOfKilled_Text.text = "Killed = <color=green>" + currentLevelStatus.killNoOfOpponents + "/" + targetLevel.killNoOfOpponents + "</color>";
                    }
                    else
                    {
                        noOfKilled_Text.text = "Killed = <color=red>" + currentLevelStatus.killNoOfOpponents + "/" + targetLevel.killNoOfOpponents + "</color>";
                    }
                }
                else
                {
                    noOfKilled_Text.gameObject.SetActive(false);
                }
            }
        }

        private void LevelManager_onLevelStart(LevelConfig level)
        {
            if (level.timeLimit > 0)
            {
                // Stopping first leaves only one countdown running.
                StopAllCoroutines();
                StartCoroutine("LevelTimerView", level.timeLimit);
            }
            else
            {
                levelTime_Text.gameObject.SetActive(false);
            }
        }

        private void LevelManager_onLevelOver(bool isSuccess)
        {
            StopAllCoroutines();
        }

        void OnEnable()
        {
            LevelManager.onLevelStatusUpdate += LevelManager_onLevelStatusUpdate;
            LevelManager.onLevelStart += LevelManager_onLevelStart;
            LevelManager.onLevelOver += LevelManager_onLevelOver;
        }

        void OnDisable()
        {
            LevelManager.onLevelStatusUpdate -= LevelManager_onLevelStatusUpdate;
            LevelManager.onLevelStart -= LevelManager_onLevelStart;
            LevelManager.onLevelOver -= LevelManager_onLevelOver;
        }

        public void StartExtraTime(float time)
        {
            // Replaces any running countdown with a new one of the given length.
            StopAllCoroutines();
            StartCoroutine("LevelTimerView", time);
        }

        public void OnMainMenu()
        {
            UIManager.Instance.confirmationView.ShowView("Are you sure you want to go to main menu ?\n Your instance will be lost", OnConfirmationYes, OnConfirmationNo);
            // With the time scale at zero Time.deltaTime is zero, so the countdown in
            // LevelTimerView freezes while the dialog is open.
            Time.timeScale = 0;
        }

        void OnConfirmationNo()
        {
            GameManager.Instance.isGameRunning = true;
            Time.timeScale = 1;
        }

        void OnConfirmationYes()
        {
            GUIManager.Instance.blinkingView.StopBlinking();
            // The time scale is restored before the level is cleared; the progress count for
            // GameManager.pType is then lowered and saved.
            GameManager.Instance.isGameRunning = false;
            Time.timeScale = 1;
            HideView();
            GridGenerator.Instance.ClearLevelData();
            UIManager.Instance.mainView.ShowView();
            PlayerData.Instance.PlayerProgress.DecreaseInstance(GameManager.Instance.pType);
            FirebaseManager.Instance.UpdatePlayerData();
        }

        public void OnGameControls()
        {
            UIManager.Instance.inputSettingView.ShowView();
        }

        public void SetZoneTitle(int zoneID)
        {
            // zoneID indexes zoneNames directly, so it must be within the list's range.
            title.text = string.Empty + zoneNames[zoneID];
        }


        IEnumerator LevelTimerView(float time)
        {
            // i runs from 0 to 1 at 1/time per second of scaled time, so the loop lasts time
            // seconds. E.g. time 90: at i 0.5 the remaining value is 45, levelTime is 45 and the
            // text reads "0 : 45". Seconds are not zero-padded, so 65 s left shows "1 : 5".
            float i = 0;
            float rate = 1 / time;

            levelTime_Text.gameObject.SetActive(true);

            while (i < 1)
            {
                i += rate * Time.deltaTime;
                levelTime = ((int)(time - Mathf.Lerp(time, 0, i)));
                TimeSpan ts = TimeSpan.FromSeconds(Mathf.Lerp(time, 0, i));
                levelTime_Text.text = "Time = <color=red>" + string.Format("{0} : {1}", ts.Minutes, ts.Seconds) + "</color>";
                // Waits one frame between updates.
                yield return 0;
            }
            Debug.Log(GameManager.Instance.isGameRunning);
            // A countdown that ends after the game has stopped running raises nothing.
            if (GameManager.Instance.isGameRunning)
            {
                LevelManager.RaiseOnTimeOver();
                UIManager.Instance.timeOverView.ShowView();
            }
        }
    }

}
