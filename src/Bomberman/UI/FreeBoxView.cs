/*
 * Displays the free capsule countdown. The capsule becomes openable at its stored start time plus
 * the configured free-capsule open time, and that moment is compared with
 * FirebaseManager.currentDateTime. The view refreshes when it is enabled after progress has
 * loaded, or when LoadingView raises onPlayerDataInit. While time remains, a coroutine rewrites
 * the remaining time every second until it switches to the open state. OnOpen restarts the
 * countdown and shows the chest reward.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

namespace Bomberman.UI
{
    public class FreeBoxView : BaseView
    {

        public GameObject goInProgress;
        public GameObject goOpen;
        public Text textRemainingTime;

        /// <summary>
        /// Set by SetView and read by SetStatus and SetRemainingTime, so SetView must run before
        /// either of them.
        /// </summary>
        private FreeCapsule freeCapsule;

        public override void OnEnable()
        {
            base.OnEnable();
            LoadingView.onPlayerDataInit += LoadingView_onPlayerDataInit;
            // Progress may not exist yet when the view is enabled; in that case the
            // onPlayerDataInit subscription calls SetView later.
            if (PlayerData.Instance != null && PlayerData.Instance.PlayerProgress != null)
            {
                SetView();
            }
        }

        public override void OnDisable()
        {
            base.OnDisable();
            LoadingView.onPlayerDataInit -= LoadingView_onPlayerDataInit;
        }

        public void SetView()
        {
            freeCapsule = PlayerData.Instance.PlayerProgress.FreeCapsule;
            if (freeCapsule == null)
            {
                Debug.Log("Set default FreeCapsule");
                freeCapsule = new FreeCapsule();
                // A missing capsule is backdated by the full open time, so start plus open time
                // equals now and the box shows as openable at once. For example, with 240 minutes
                // the start is now minus 240 minutes. The new capsule is then stored in progress
                // and saved.
                freeCapsule.TimeStartDateAndTime = FirebaseManager.currentDateTime.AddMinutes(-CapsuleManager.Instance.GetCapsuleOpenTimeInMinutes(CapsuleType.FREE_CAPSULE));
                PlayerData.Instance.PlayerProgress.FreeCapsule = freeCapsule;
                FirebaseManager.Instance.UpdatePlayerData();
            }
            SetStatus();
        }

        private void SetStatus()
        {
            DateTime openTime = freeCapsule.TimeStartDateAndTime;
            openTime = openTime.AddMinutes(CapsuleManager.Instance.GetCapsuleOpenTimeInMinutes(CapsuleType.FREE_CAPSULE));
            DateTime currentTime = FirebaseManager.currentDateTime;
            TimeSpan ts = openTime.Subtract(currentTime);

            if (ts.TotalSeconds > 0)
            {
                goInProgress.SetActive(true);
                goOpen.SetActive(false);
                // Started by name so that SetRemainingTime can stop it by the same string once the
                // time runs out.
                StartCoroutine("SetRemainingTimeThread");
            }
            else
            {
                goInProgress.SetActive(false);
                goOpen.SetActive(true);
            }

        }

        private void SetRemainingTime()
        {
            DateTime openTime = freeCapsule.TimeStartDateAndTime;
            openTime = openTime.AddMinutes(CapsuleManager.Instance.GetCapsuleOpenTimeInMinutes(CapsuleType.FREE_CAPSULE));
            DateTime currentTime = FirebaseManager.currentDateTime;
            TimeSpan timeSpan = openTime.Subtract(currentTime);

            if (timeSpan.TotalSeconds > 0)
            {
                // Hours come from TotalHours cast to int, so spans longer than a day keep counting
                // hours. For example, 1 day 2 h 5 min 9 s shows as 26:05:09.
                textRemainingTime.text = String.Format("{0:00}:{1:00}:{2:00}", (int)timeSpan.TotalHours, timeSpan.Minutes, timeSpan.Seconds);
            }
            else
            {
                StopCoroutine("SetRemainingTimeThread");
                goInProgress.SetActive(false);
                goOpen.SetActive(true);
            }
        }

        private IEnumerator SetRemainingTimeThread()
        {
            while (true)
            {
                SetRemainingTime();
                yield return new WaitForSeconds(1f);
            }
        }

        private void LoadingView_onPlayerDataInit()
        {
            SetView();
        }

        public void OnOpen()
        {
            // Setting the start time to now begins a full countdown again. SetView then shows the
            // in-progress state and starts the timer before the reward view opens for a capsule in
            // the player's trophy zone.
            PlayerData.Instance.PlayerProgress.FreeCapsule = new FreeCapsule();
            PlayerData.Instance.PlayerProgress.FreeCapsule.TimeStartDateAndTime = FirebaseManager.currentDateTime;
            FirebaseManager.Instance.UpdatePlayerData();
            SetView();
            PlayerCapsule capsule = new PlayerCapsule();
            capsule.CapsuleType = CapsuleType.FREE_CAPSULE;
            capsule.CapsuleZoneId = LevelManager.Instance.GetZoneByTrophies();
            UIManager.Instance.chestRewardView.ShowView(capsule);
        }
    }
}
