/*
 * Scales a panel in with a punch effect. localScale goes from scaleVector to one along impactCurve
 * while alphaCurve fades the CanvasGroup, and particles fire partway through. The completion
 * callback from Init runs once progress reaches 1.
 */
using UnityEngine;
using System.Collections;
using System;
public class ImpactUIAnimator : UIAnimatorBase
{
    public RectTransform target;
    public CanvasGroup thisPanel;
    public ParticleSystem impactParticles;
    public Vector2 scaleVector;
    public float animationTime;
    public AnimationCurve impactCurve;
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
    /// With time 1 the rate is 1, so the particles start 0.7 seconds in, as the scale nears its
    /// end. The callback follows after about 1 second, and Stop prevents it by ending this
    /// coroutine by name.
    /// </summary>
    public IEnumerator AnimateImpact(float time)
    {
        float rate = 1 / time;
        float i = 0;
        Vector2 fromScale = scaleVector;
        Vector2 toScale = Vector3.one;
        StartCoroutine(WaitAndPlayParticles(time * 0.7f));

        while (i < 1)
        {
            i += rate * Time.deltaTime;
            target.localScale = Vector2.Lerp(fromScale, toScale, impactCurve.Evaluate(i));
            thisPanel.alpha = alphaCurve.Evaluate(i);
            yield return 0;

        }

        if (animationOverCallback != null)
        {
            animationOverCallback();
        }
    }

    /// <summary>
    /// Waits the given delay, then plays the impact particles.
    /// </summary>
    public IEnumerator WaitAndPlayParticles(float time)
    {
        yield return new WaitForSeconds(time);
        impactParticles.Play();
    }
}
