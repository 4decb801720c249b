/*
 * Shows how long until a capsule opens, refreshed every second while enabled. The due time is the
 * capsule's OpenTime plus the manager's minutes for its type, measured against the current time
 * held by FirebaseManager. Once that time passes, the capsule is marked open, saved, and an update
 * event is raised.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CapsuleProgressView : MonoBehaviour
{
    public CapsuleView capsuleView;

    public Text capsuleRemainingTime;

    void OnEnable()
    {
        StartCoroutine(RemainingTimeTimer());
    }

    void OnDisable()
    {
    }

    IEnumerator RemainingTimeTimer()
    {
        while (true)
        {
            SetRemainingTime();

            yield return new WaitForSeconds(1);
        }
    }

    void SetRemainingTime()
    {
        DateTime openTime = capsuleView.associatedCapsule.OpenTime;

        openTime = openTime.AddMinutes(CapsuleManager.Instance.GetCapsuleOpenTimeInMinutes(capsuleView.associatedCapsule.CapsuleType));

        DateTime currentTime = FirebaseManager.currentDateTime;

        TimeSpan remainingTime = openTime.Subtract(currentTime);

        // Casting TotalHours to int keeps hours beyond 24: 26 hours, 5 minutes and 9 seconds shows
        // as 26:05:09.
        capsuleRemainingTime.text = string.Format("{0:00}:{1:00}:{2:00}", (int)remainingTime.TotalHours, remainingTime.Minutes, remainingTime.Seconds);

        // Runs on every tick, so once the capsule is past due it is marked open, saved and
        // announced again every second while this view stays enabled.
        if (remainingTime.Seconds < 0 || remainingTime.Minutes < 0)
        {
            capsuleView.associatedCapsule.CapsuleStatus = CapsuleStatus.OPEN;
            CapsuleManager.Instance.WriteCapsuleData();
            CapsuleManager.RaiseOnCapsuleUpdates();
        }
    }
}
