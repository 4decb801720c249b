/*
 * Shows the mission chest slot and runs its cycle from open, through completed, to a timed
 * cooldown. An open capsule counts completed missions toward 15. At 15, CheckMissionBox marks it
 * complete and records the zone. Claiming the reward in OnMissionCapsuleReward starts a cooldown
 * timed from FirebaseManager.currentDateTime. SetRemainingTime reopens the capsule with a zero
 * count once the cooldown runs out. SetMissionChest picks one of three content panels from the
 * capsule flags, and every state change is persisted with FirebaseManager.UpdatePlayerData.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;

namespace Bomberman.UI
{
    public class MissionBoxView : BaseView
    {
        public Text missionCounter_Text;
        public Slider missionCapsuleProgress_Slider;
        public GameObject timeProgressContent;
        public GameObject missionCompleteContent;
        public GameObject missionProgressContent;
        public Text missionCapsuleOpenTime_Text;
        /// <summary>
        /// Capsule handed to the reward view when the mission chest is claimed.
        /// </summary>
        PlayerCapsule rewardCapsule;

        public void Update()
        {
            
        }

        public override void OnEnable()
        {
            base.OnEnable();

            LoadingView.onPlayerDataInit += LoadingView_onPlayerDataInit;
            // Refreshes only once player progress exists. Otherwise it waits for the
            // onPlayerDataInit event.
            if(PlayerData.Instance !=null &&  PlayerData.Instance.PlayerProgress!=null)
            {
                CheckMissionBox();
                SetMissionChest();
            }
        }
        public override void OnDisable()
        {
            base.OnDisable();
            LoadingView.onPlayerDataInit -= LoadingView_onPlayerDataInit;
        }

        #region PUBLIC_METHODS
        /// <summary>
        /// Adds completed missions to the count, checks the 15-mission threshold and redraws. For
        /// example, 13 + 2 reaches 15, and the chest becomes claimable.
        /// </summary>
        public void UpdateMissionChest(int missionCount)
        {
            PlayerData.Instance.PlayerProgress.MissionCapsule.MissionCompleted += missionCount;
            CheckMissionBox();
            SetMissionChest();
            FirebaseManager.Instance.UpdatePlayerData();
        }
        #endregion

        #region PRIVATE_METHODS
        void CheckMissionBox()
        {
            MissionCapsule missionCapsule = PlayerData.Instance.PlayerProgress.MissionCapsule;
            // Only an open capsule can complete, so missions counted during a cooldown or while a
            // reward is waiting do not trigger it again.
            if (missionCapsule != null && missionCapsule.IsOpen && missionCapsule.MissionCompleted >= 15)
            {
                missionCapsule.IsAllMissionComplete = true;
                missionCapsule.IsOpen = false;
                // The reward zone is fixed when the capsule completes, not when it is claimed.
                missionCapsule.CapsuleZoneId = LevelManager.Instance.GetZoneByTrophies();
                PlayerData.Instance.PlayerProgress.MissionCapsule = missionCapsule;
                FirebaseManager.Instance.UpdatePlayerData();
            }
        }

        void SetMissionChest()
        {
            DeactiveAllContent();
            MissionCapsule missionCapsule = PlayerData.Instance.PlayerProgress.MissionCapsule;
            // A missing capsule is created in the completed state, which makes a reward
            // immediately claimable.
            if (missionCapsule == null)
            {
                Debug.Log("Set default MissionCapsule");
                PlayerData.Instance.PlayerProgress.MissionCapsule = new MissionCapsule { IsAllMissionComplete = true };
                FirebaseManager.Instance.UpdatePlayerData();
                missionCapsule = PlayerData.Instance.PlayerProgress.MissionCapsule;
            }
            // Completed takes priority over open. When neither flag is set, the capsule is in its
            // cooldown.
            if (missionCapsule.IsAllMissionComplete)
            {
                missionCompleteContent.SetActive(true);
            }
            else if (missionCapsule.IsOpen)
            {
                missionProgressContent.SetActive(true);
                // For example, 9 completed missions show "9/15" and set the slider to 0.6.
                missionCounter_Text.text = missionCapsule.MissionCompleted + "/" + 15;
                missionCapsuleProgress_Slider.value = missionCapsule.MissionCompleted / 15f;
            }
            else
            {
                timeProgressContent.SetActive(true);
                // The timer is stopped before it is started, so redrawing never leaves two timers
                // running.
                StopCoroutine("RemainingTimeTimer");
                StartCoroutine("RemainingTimeTimer");
            }
        }

        void DeactiveAllContent()
        {
            timeProgressContent.SetActive(false);
            missionCompleteContent.SetActive(false);
            missionProgressContent.SetActive(false);
        }

        void SetRemainingTime()
        {
            // Deadline = cooldown start plus the mission capsule open time. For example, a start
            // of 10:00 with 180 minutes gives 13:00. At 11:30:15 the text reads "01:29:45".
            DateTime capsuleTimeStarted = PlayerData.Instance.PlayerProgress.MissionCapsule.TimeStartDateAndTime;
            capsuleTimeStarted = capsuleTimeStarted.AddMinutes(CapsuleManager.Instance.GetCapsuleOpenTimeInMinutes(CapsuleType.MISSION_CAPSULE));
            DateTime currentTime = FirebaseManager.currentDateTime;
            TimeSpan timeSpan = capsuleTimeStarted.Subtract(currentTime);
            missionCapsuleOpenTime_Text.text = string.Format("{0:00}:{1:00}:{2:00}", (int)timeSpan.TotalHours, timeSpan.Minutes, timeSpan.Seconds);
            // Once the deadline has passed, the minutes or seconds part turns negative, and the
            // capsule reopens with a zero count.
            if (timeSpan.Seconds < 0 || timeSpan.Minutes < 0)
            {
                MissionCapsule missionCapsule = PlayerData.Instance.PlayerProgress.MissionCapsule;
                missionCapsule.IsOpen = true;
                missionCapsule.IsAllMissionComplete = false;
                missionCapsule.MissionCompleted = 0;
                PlayerData.Instance.PlayerProgress.MissionCapsule = missionCapsule;
                StopCoroutine("RemainingTimeTimer");
                SetMissionChest();
                FirebaseManager.Instance.UpdatePlayerData();
            }
        }
        #endregion

        #region CALLBACK_METHODS
        void LoadingView_onPlayerDataInit()
        {
            CheckMissionBox();
            SetMissionChest();
        }

        /// <summary>
        /// Updates the countdown every second until SetRemainingTime stops it or the object is
        /// disabled.
        /// </summary>
        IEnumerator RemainingTimeTimer()
        {
            while (true)
            {
                SetRemainingTime();
                yield return new WaitForSeconds(1.0F);
            }
        }

        #endregion

        #region PUBLIC_METHODS

        public void OnMissionCapsuleReward()
        {
            // Zones are logged one-based. For example, zone index 0 is logged as "Zone1".
            AnalyticsManager.Instance.LogEvent("MissionChest", "Zone" + (LevelManager.Instance.GetZoneByTrophies() + 1), string.Empty+(LevelManager.Instance.GetZoneByTrophies() + 1), 1);
            MissionCapsule missionCapsule = PlayerData.Instance.PlayerProgress.MissionCapsule;
            // Both flags are cleared and the start time is stamped, which puts the capsule into
            // cooldown.
            missionCapsule.IsOpen = false;
            missionCapsule.IsAllMissionComplete = false;
            missionCapsule.MissionCompleted = 0;
            missionCapsule.TimeStartDateAndTime = FirebaseManager.currentDateTime;
            PlayerData.Instance.PlayerProgress.MissionCapsule = missionCapsule;
            SetMissionChest();
            FirebaseManager.Instance.UpdatePlayerData();
            // Uses the zone recorded when the capsule completed.
            rewardCapsule = new PlayerCapsule { CapsuleType = CapsuleType.MISSION_CAPSULE, CapsuleZoneId = missionCapsule.CapsuleZoneId};
            UIManager.Instance.chestRewardView.ShowView(rewardCapsule);
        }

        public void OnInfoButtonClicked()
        {
            UIManager.Instance.missionChestDescriptionView.ShowView();
        }
        #endregion
    }
}
