/*
 * Types a line of text one character at a time, playing a typing sound for each character. It
 * calls the Init callback when done. The text is hidden with zero alpha on enable and made opaque
 * when typing starts.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;

public class TextUIAnimator : UIAnimatorBase
{
    public Text target;
    public ParticleSystem impactParticles;
    public float eachCharacterTime;
    Action animationOverCallback;
    void OnEnable()
    {
        Color c = target.color;
        c.a = 0;
        target.color = c;
    }

    public override void Animate()
    {
        // Captures the current text before the coroutine clears it, so the label replays its own
        // content.
        StartCoroutine("AnimateImpact",target.text);
    }

    public override void Animate(object text)
    {
        // The parameter must be a string, and it replaces the label's text as it is typed.
        StartCoroutine("AnimateImpact", (string)text);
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
    /// Each character waits eachCharacterTime, so "GO" with 0.1 takes about 0.2 seconds before the
    /// callback. An empty string calls back at once.
    /// </summary>
    public IEnumerator AnimateImpact(string text)
    {
        char[] allString = text.ToCharArray();
        target.color = new Color(target.color.r, target.color.g, target.color.b, 1);
        target.text = string.Empty;
        for (int i = 0; i < allString.Length; i++)
        {
            SoundManager.Instance.PlayTypeWord();
            target.text += allString[i];
            yield return new WaitForSeconds(eachCharacterTime);
        }
        if (animationOverCallback != null)
        {
            animationOverCallback();
        }

    }

    public IEnumerator WaitAndPlayParticles(float time)
    {
        yield return new WaitForSeconds(time);
        impactParticles.Play();
    }
}
