/*
 * Shows one stored capsule and switches among its lock, unlock, progress and open panels according
 * to the capsule's status. InitCapsule binds the capsule and draws it. Every onCapsuleUpdates
 * event redraws it, so when any capsule is started or rewarded, all enabled capsule views refresh.
 * UnlockCapsule and Reward change the status or the shared list, write the data through
 * CapsuleManager and then raise that event.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CapsuleView : MonoBehaviour
{
    public PlayerCapsule associatedCapsule;
    public GameObject unlockCapsule;
    public GameObject openCapsule;
    public GameObject progressCapsule;
    public GameObject lockCapsule;
    public Text capsuleTitle;

    private void OnEnable()
    {
        CapsuleManager.onCapsuleUpdates += CapsuleManager_onCapsuleUpdates;
    }

    private void CapsuleManager_onCapsuleUpdates()
    {
        SetCapsuleStatus();
    }

    private void OnDisable()
    {
        CapsuleManager.onCapsuleUpdates -= CapsuleManager_onCapsuleUpdates;
    }

    public void OnLockCapsule()
    {
        Debug.Log("Sorry Locked");
    }

    public void UnlockCapsule()
    {
        associatedCapsule.CapsuleStatus = CapsuleStatus.IN_PROGRESS;
        // The open time is taken from FirebaseManager.currentDateTime, and the whole capsule data
        // set is then written.
        associatedCapsule.OpenTime = FirebaseManager.currentDateTime;
        CapsuleManager.Instance.WriteCapsuleData();

        // Raising after the write lets the other views' locked capsules, which now see a capsule
        // in progress, switch to their lock panel.
        CapsuleManager.RaiseOnCapsuleUpdates();

        Debug.Log("Unlocked Capsule Now In Progress");
    }

    public void OpenCapsule()
    {
        Debug.Log("Open Capsule");

        Reward();
    }

    public void OnProgressCapsule()
    {
        Debug.Log("Progress Capsule");
    }

    public void Reward()
    {
        Debug.Log("Rewarded");
        // The capsule is removed from the stored list and persisted before the event, so the
        // remaining views count in-progress capsules without it.
        CapsuleManager.Instance.PlayerCapsuleData.PlayerCurrentCapsules.Remove(associatedCapsule);
        CapsuleManager.Instance.WriteCapsuleData();

        CapsuleManager.RaiseOnCapsuleUpdates();

        // Unity's Destroy removes the object at the end of the frame, and its OnDisable then
        // unsubscribes the update handler.
        Destroy(this.gameObject);
    }

    public void InitCapsule(PlayerCapsule associatedCapsule)
    {
        // Concatenating with an empty string turns the enum member into its name for the title.
        capsuleTitle.text = string.Empty + associatedCapsule.CapsuleType;
        this.associatedCapsule = associatedCapsule;
        SetCapsuleStatus();
    }

    /// <summary>
    /// A locked capsule shows the lock panel while any capsule is in progress and the unlock panel
    /// otherwise, so unlocking is offered only when none is running. IN_PROGRESS shows the progress
    /// panel and OPEN shows the open panel. Any other status leaves the panels unchanged.
    /// </summary>
    private void SetCapsuleStatus()
    {
        if (this.associatedCapsule.CapsuleStatus == CapsuleStatus.LOCKED)
        {
            if (CapsuleManager.Instance.IsAnyCapsuleInProgress())
            {
                lockCapsule.SetActive(true);
                openCapsule.SetActive(false);
                unlockCapsule.SetActive(false);
                progressCapsule.SetActive(false);
            }
            else
            {
                lockCapsule.SetActive(false);
                openCapsule.SetActive(false);
                unlockCapsule.SetActive(true);
                progressCapsule.SetActive(false);
            }
        }
        else if (this.associatedCapsule.CapsuleStatus == CapsuleStatus.IN_PROGRESS)
        {
            lockCapsule.SetActive(false);
            openCapsule.SetActive(false);
            unlockCapsule.SetActive(false);
            progressCapsule.SetActive(true);
        }
        else if (this.associatedCapsule.CapsuleStatus == CapsuleStatus.OPEN)
        {
            lockCapsule.SetActive(false);
            openCapsule.SetActive(true);
            unlockCapsule.SetActive(false);
            progressCapsule.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the unlock panel for a locked capsule without checking other capsules; other statuses
    /// are left unchanged.
    /// </summary>
    private void MakeReadyToUnlock()
    {
        if (this.associatedCapsule.CapsuleStatus == CapsuleStatus.LOCKED)
        {
            lockCapsule.SetActive(false);
            openCapsule.SetActive(false);
            unlockCapsule.SetActive(true);
            progressCapsule.SetActive(false);
        }
    }
}
