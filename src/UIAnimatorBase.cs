/*
 * Common contract for UI animators: start with or without a parameter, stop, and set a completion
 * callback.
 */
using UnityEngine;
using System;

public abstract class UIAnimatorBase : MonoBehaviour
{


    public abstract void Animate(object param);
    public abstract void Animate();
    public abstract void Stop();
    public abstract void Init(Action animationOverCallback);
}
