using System.Collections;
using UnityEngine;

namespace Bomberman.UI
{
    // Scales a view in when it shows and out when it leaves; the view hides itself hideDelayTime
    // later. Runs on unscaled time, so it works while the game is paused (Time.timeScale 0).
    public class AnimationHelper : MonoBehaviour
    {
        public float animationTime = 0.3f;

        public void AnimateIn()
        {
            gameObject.SetActive(true);
            Play(0f, 1f);
        }

        public void AnimateOut()
        {
            Play(transform.localScale.x, 0f);
        }

        private void Play(float from, float to)
        {
            StopAllCoroutines();
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(Animate(from, to));
            }
            else
            {
                transform.localScale = Vector3.one * to;
            }
        }

        IEnumerator Animate(float from, float to)
        {
            float i = 0f;
            while (i < 1f)
            {
                transform.localScale = Vector3.one * Mathf.Lerp(from, to, i);
                yield return null;
                i += Time.unscaledDeltaTime / animationTime;
            }
            transform.localScale = Vector3.one * to;
        }
    }
}
