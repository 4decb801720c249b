/*
 * Runs one chest slot on the menu, showing a player's capsule with the controls for its locked,
 * in-progress or open state. Load stores the capsule, subscribes to
 * CapsuleManager.onCapsuleUpdates and draws it. Every raised update makes each loaded slot re-run
 * SetCapsuleStatus, so starting a countdown in one slot locks the others. While a capsule is in
 * progress, a coroutine recomputes its remaining time every second from OpenTime plus the
 * capsule's duration, and switches the capsule to OPEN when the time runs out. Opening shows the
 * reward view; Remove then drops the capsule, saves the capsule data and raises an update.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Bomberman.UI
{
    public class ChestSlotView : BaseView
    {
        //This is for whole chest content group like chest image text and controls group
        public GameObject chestContentGO;
        //group containing all controls of chest like timer text open button etc.
        public GameObject chestControlsGO;
        public GameObject lockedTextGO;

        public Image gredientImage;

        //chestImage is the image of chest that we need to change with diffrent chests
        public Image chestImage;

        //These are all the chest controls group
        public Text zoneText;

        public GameObject unlockChestGO;
        public GameObject openChestGO;

        public GameObject chestProgressGO;
        public Slider chestProgressSlider;
        public Text chestProgressTimeText;

        private PlayerCapsule _playerCapsule;
        private DateTime openTime;
        private DateTime currentTime;
        private TimeSpan span;
        public bool isEmpty = true;

        /// <summary>
        /// The full duration in seconds, set when the in-progress state is drawn. It is -1 before
        /// that and again after Remove.
        /// </summary>
        private double totalTimeInSec = -1;
        /// <summary>
        /// Seconds left until the capsule opens. The timer refreshes it, and the preview reads it
        /// to price an early opening.
        /// </summary>
        public double remainingTimeInSec = -1;

        /// <summary>
        /// The fraction of the wait still left; 1800 of 3600 seconds gives 0.5. With no capsule
        /// loaded it reports 1.
        /// </summary>
        public float NormalRemainingTime
        {
            get
            {
                if (playerCapsule == null)
                    return 1;
                return (float)(remainingTimeInSec / totalTimeInSec);
            }
        }
        public PlayerCapsule playerCapsule
        {
            get
            {
                return _playerCapsule;
            }
            set
            {
                _playerCapsule = value;
            }
        }

        public override void OnEnable()
        {
            base.OnEnable();
            // Each enable rewires the buttons and hides the slot's content until Load runs.
            AddButtonsListeners();
            chestContentGO.SetActive(false);
            chestControlsGO.SetActive(false);
        }

        public override void OnDisable()
        {
            base.OnDisable();
            // Unsubscribing here as well as in Remove means a disabled slot stops reacting to
            // updates.
            CapsuleManager.onCapsuleUpdates -= CapsuleManager_onCapsuleUpdates;
            RemoveButtonsListeners();
        }
        public override void Update()
        {
            base.Update();
            // Each frame the slider moves part of the way toward its target, at a rate of
            // deltaTime * 5, so it eases instead of jumping.
            if (playerCapsule != null && playerCapsule.CapsuleStatus == CapsuleStatus.IN_PROGRESS)
                chestProgressSlider.value = Mathf.Lerp(chestProgressSlider.value, NormalRemainingTime, Time.deltaTime * 5);
        }

        public void OnSoulsUnlockChest()
        {
            if (playerCapsule != null && playerCapsule.CapsuleStatus != CapsuleStatus.OPEN)
            {
                Debug.Log("Yes On Sould Unlock");

                // Opens the preview with the reward ranges for this capsule's type and zone. It
                // passes this slot, so the preview can read its timer and open the capsule.
                UIManager.Instance.chestPreviewView.ShowView(GlobalConfig.GetCapsuleReward(playerCapsule.CapsuleType, playerCapsule.CapsuleZoneId), playerCapsule.CapsuleType, this);
            }
        }

        public void Load(PlayerCapsule playerCapsule)
        {
            this.playerCapsule = playerCapsule;
            CapsuleManager.onCapsuleUpdates += CapsuleManager_onCapsuleUpdates;
            EnableChestBox();
            EnableChestControls();
        }

        public void Remove()
        {
            DisableChestBox();
            DisableChestControls();
            // The timer is stopped before the capsule reference is cleared, because the timer
            // reads it.
            StopCoroutine("RemainingTimeTimer");
            CapsuleManager.onCapsuleUpdates -= CapsuleManager_onCapsuleUpdates;
            // remove from playerProgress
            CapsuleManager.Instance.PlayerCapsuleData.PlayerCurrentCapsules.Remove(playerCapsule);
            //Write data
            CapsuleManager.Instance.WriteCapsuleData();
            // Raised after saving, so that every subscribed slot redraws against the updated
            // capsule list.
            CapsuleManager.RaiseOnCapsuleUpdates();
            // playerCapsule is cleared last, because every step above still uses it.
            playerCapsule = null;
            totalTimeInSec = -1;
        }

        #region Private Functions

        private void AddButtonsListeners()
        {
            openChestGO.GetComponent<Button>().onClick.AddListener(OpenCapsule);
            // The button and its first child both trigger the same action, so tapping either one
            // works.
            openChestGO.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(OpenCapsule);

            chestProgressGO.GetComponent<Button>().onClick.AddListener(OnProgressCapsule);

            unlockChestGO.GetComponent<Button>().onClick.AddListener(UnlockCapsule);
            unlockChestGO.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(UnlockCapsule);

        }

        private void RemoveButtonsListeners()
        {
            openChestGO.GetComponent<Button>().onClick.RemoveListener(OpenCapsule);
            openChestGO.transform.GetChild(0).GetComponent<Button>().onClick.RemoveListener(OpenCapsule);

            chestProgressGO.GetComponent<Button>().onClick.RemoveListener(OnProgressCapsule);

            unlockChestGO.GetComponent<Button>().onClick.RemoveListener(UnlockCapsule);
            unlockChestGO.transform.GetChild(0).GetComponent<Button>().onClick.RemoveListener(UnlockCapsule);
        }

        private void EnableChestBox()
        {
            chestContentGO.SetActive(true);

            gredientImage.sprite = CapsuleManager.Instance.GetCapsuleBackgroundSprite(playerCapsule.CapsuleType);
            chestImage.sprite = CapsuleManager.Instance.GetCapsuleSprite(playerCapsule.CapsuleType);
            // Zone ids are 0-based and are shown 1-based.
            zoneText.text = "Zone " + (playerCapsule.CapsuleZoneId + 1);
        }

        private void DisableChestControls()
        {
            chestControlsGO.SetActive(false);
        }

        private void DisableChestBox()
        {
            chestContentGO.SetActive(false);
        }

        private void EnableChestControls()
        {
            chestControlsGO.SetActive(true);
            SetCapsuleStatus();
        }

        private void SetCapsuleStatus()
        {
            Debug.Log(playerCapsule);
            if (playerCapsule.CapsuleStatus == CapsuleStatus.LOCKED)
            {
                // Only one capsule can count down at a time. While another capsule is in progress,
                // a locked one shows the locked text instead of the unlock button.
                if (CapsuleManager.Instance.IsAnyCapsuleInProgress())
                {
                    lockedTextGO.SetActive(true);
                    openChestGO.SetActive(false);
                    unlockChestGO.SetActive(false);
                    chestProgressGO.SetActive(false);
                }
                else
                {
                    lockedTextGO.SetActive(false);
                    openChestGO.SetActive(false);
                    unlockChestGO.SetActive(true);
                    chestProgressGO.SetActive(false);
                }
            }
            else if (playerCapsule.CapsuleStatus == CapsuleStatus.IN_PROGRESS)
            {
                lockedTextGO.SetActive(false);
                openChestGO.SetActive(false);
                unlockChestGO.SetActive(false);
                chestProgressGO.SetActive(true);
                // Converts the duration from minutes to seconds, so 180 becomes 10800. This value
                // is the denominator of NormalRemainingTime.
                totalTimeInSec = CapsuleManager.Instance.GetCapsuleOpenTimeInMinutes(playerCapsule.CapsuleType) * 60;
                // The coroutine is started by name so that StopCoroutine("RemainingTimeTimer") can
                // stop it.
                StartCoroutine("RemainingTimeTimer");
            }
            else if (playerCapsule.CapsuleStatus == CapsuleStatus.OPEN)
            {
                lockedTextGO.SetActive(false);
                openChestGO.SetActive(true);
                unlockChestGO.SetActive(false);
                chestProgressGO.SetActive(false);
            }
        }

        private void MakeReadyToUnlock()
        {
            if (playerCapsule.CapsuleStatus == CapsuleStatus.LOCKED)
            {
                lockedTextGO.SetActive(false);
                openChestGO.SetActive(false);
                unlockChestGO.SetActive(true);
                chestProgressGO.SetActive(false);
            }
        }

        private void SetRemainingTime()
        {
            openTime = playerCapsule.OpenTime;
            // The end time is the moment the countdown started plus the capsule's duration. Now is
            // taken from FirebaseManager.currentDateTime.
            openTime = openTime.AddMinutes(CapsuleManager.Instance.GetCapsuleOpenTimeInMinutes(playerCapsule.CapsuleType));
            currentTime = FirebaseManager.currentDateTime;
            span = openTime.Subtract(currentTime);
            remainingTimeInSec = span.TotalSeconds;

            // Under one minute left, only seconds are shown, so 42 s becomes "42 s". Otherwise
            // hours and minutes are shown, so 1:05:30 becomes "01 h 05 m".
            if ((int)span.TotalHours == 0 && span.Minutes == 0)
                chestProgressTimeText.text = string.Format("{0:00} s", (int)remainingTimeInSec);
            else
                chestProgressTimeText.text = string.Format("{0:00} h {1:00} m", (int)span.TotalHours, span.Minutes);
            // TimeSpan components truncate toward zero, so this fires once the span reaches a
            // whole second past the end time. It then saves the OPEN status, notifies the other
            // slots and stops the timer.
            if (span.Seconds < 0 || span.Minutes < 0)
            {
                playerCapsule.CapsuleStatus = CapsuleStatus.OPEN;
                CapsuleManager.Instance.WriteCapsuleData();
                CapsuleManager.RaiseOnCapsuleUpdates();
                StopCoroutine("RemainingTimeTimer");
            }
        }

        #endregion Private Functions

        #region Public Functions and Callbacks

        private void CapsuleManager_onCapsuleUpdates()
        {
            SetCapsuleStatus();
        }

        public void OnLockCapsule()
        {
            Debug.Log("Sorry Locked");
        }

        public void UnlockCapsule()
        {
            Debug.Log("CAP : " + playerCapsule);
            //Select the chest to unlock
            playerCapsule.CapsuleStatus = CapsuleStatus.IN_PROGRESS;
            playerCapsule.OpenTime = FirebaseManager.currentDateTime;
            CapsuleManager.Instance.WriteCapsuleData();
            CapsuleManager.RaiseOnCapsuleUpdates();
            Debug.Log("Unlocked Capsule Now In Progress");
        }

        public void OpenCapsule()
        {
            Debug.Log("Open Capsule");
            // The reward view receives the capsule before Reward and Remove clear this slot's
            // reference.
            UIManager.Instance.chestRewardView.ShowView(playerCapsule);
            Reward();
        }

        public void OnProgressCapsule()
        {
            Debug.Log("Progress Capsule");
            // Tapping the progress control opens the preview, where the player can pay souls to
            // open the capsule now.
            OnSoulsUnlockChest();
        }

        //This will give the reward to player from selected chest
        public void Reward()
        {
            Debug.Log("Rewarded");
            Remove();
        }

        /// <summary>
        /// Ticks once a second until SetRemainingTime or Remove stops it.
        /// </summary>
        private IEnumerator RemainingTimeTimer()
        {
            while (true)
            {
                SetRemainingTime();
                yield return new WaitForSeconds(1);
            }
        }

        #endregion Public Functions and Callbacks
    }
}
