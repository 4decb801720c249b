/*
 * Makes an image fade in and out again and again. On enable the image turns transparent, and a
 * loop then waits a random time, plays alphaCurve over a random duration and waits again.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace Bomberman.UI
{
    public class ImageAlphaAnimation : MonoBehaviour
    {
        public Image image;
        public Vector2 minMaxWait;
        public Vector2 minMaxTime;
        public AnimationCurve alphaCurve;
        Color color;

        void OnEnable()
        {
            color = image.color;
            color.a = 0;
            image.color = color;
            StartCoroutine(DoAnimation());
        }

        IEnumerator DoAnimation()
        {
            while (true)
            {
                float i = 0;
                // The duration is drawn once per cycle. For example, 1.5 seconds gives a rate of
                // about 0.67, so i reaches 1 after about 1.5 seconds.
                float rate = 1 / Random.Range(minMaxTime.x, minMaxTime.y);
                yield return new WaitForSeconds(Random.Range(minMaxWait.x, minMaxWait.y));
                while (i < 1)
                {
                    i += Time.deltaTime * rate;
                    color.a = alphaCurve.Evaluate(i);
                    image.color = color;
                    yield return null;
                }
                yield return new WaitForSeconds(Random.Range(minMaxWait.x, minMaxWait.y));
            }
        }
    }
}
