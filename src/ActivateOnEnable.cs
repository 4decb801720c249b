/*
 * Waits until the end of the first frame, then plays the assigned tween's open/close animation
 * once.
 */
using UnityEngine;
using System.Collections;

public class ActivateOnEnable : MonoBehaviour
{
    public EasyTween EasyTweenStart;

    IEnumerator Start ()
    {
        yield return new WaitForEndOfFrame ();
        EasyTweenStart.OpenCloseObjectAnimation ();
    }
}
