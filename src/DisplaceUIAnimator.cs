/*
 * Slides and fades a panel in. The target rect moves from fromDisplace to its local origin while
 * the CanvasGroup alpha follows alphaCurve, both driven by the same 0..1 progress. The coroutine
 * runs by name so Stop can cancel it, and the callback set by Init fires only when the animation
 * completes.
 */
using UnityEngine;
using System.Collections;
using System;
public class DisplaceUIAnimator : UIAnimatorBase
{
    public RectTransform target;
    public CanvasGroup thisPanel;
    public Vector2 fromDisplace;
    public float animationTime;
    public AnimationCurve displaceCurve;
    public AnimationCurve alphaCurve;
    private Action animationOverCallback;

    /// <summary>
    /// Starts transparent, so the panel stays invisible until Animate runs.
    /// </summary>
    void OnEnable()
    {
        thisPanel.alpha = 0;
    }

    public override void Animate()
    {
        StartCoroutine("AnimateImpact", animationTime);
    }

    public override void Animate(object time)
    {
        // The parameter must be a boxed float duration in seconds.
        StartCoroutine("AnimateImpact", (float)time);
    }

    public override void Init(Action animationOverCallback)
    {
        this.animationOverCallback = animationOverCallback;
    }

    public override void Stop()
    {
        StopCoroutine("AnimateImpact");
    }

    /// <summary>
    /// Progress rises by Time.deltaTime / time each frame. For example, time 0.5 gives rate 2 and
    /// about half a second to reach 1, with the curves shaping the motion and the fade.
    /// </summary>
    public IEnumerator AnimateImpact(float time)
    {
        float rate = 1 / time;
        float i = 0;
        Vector2 fromPos = fromDisplace;
        Vector2 toPos = Vector2.zero;

        while (i < 1)
        {
            i += rate * Time.deltaTime;
            target.localPosition = Vector2.Lerp(fromPos, toPos, displaceCurve.Evaluate(i));
            thisPanel.alpha = alphaCurve.Evaluate(i);
            yield return 0;

        }

        if (animationOverCallback != null)
        {
            animationOverCallback();
        }
    }
}
