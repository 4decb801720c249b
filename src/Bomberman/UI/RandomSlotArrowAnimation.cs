/*
 * Wiggles a slot arrow during a spin. For the spin time it swings around the z axis toward random
 * angles between minAngle and maxAngle, then eases back to the default angle over the snap time.
 */
using UnityEngine;
using System.Collections;

namespace Bomberman.UI
{
    public class RandomSlotArrowAnimation : MonoBehaviour
    {
        public float defalutAngle;
        public float minAngle;
        public float maxAngle;
        public float speed;
        private float time;
        private float finalSnapTime;

        public void StartAnimation(float time, float finalSnapTime)
        {
            this.time = time;
            this.finalSnapTime = finalSnapTime;
            StartCoroutine(DoAnim());
        }

        private IEnumerator DoAnim()
        {
            float i = 0;
            float rate = 1f / time;
            float currenAngle = defalutAngle;
            float targetAngle = UnityEngine.Random.Range(minAngle, maxAngle);

            while (i < 1)
            {
                i += UnityEngine.Time.deltaTime * rate;
                // speed is a per-frame step in degrees, not scaled by deltaTime. When the target
                // is reached, a new random target is chosen.
                currenAngle = Mathf.MoveTowards(currenAngle, targetAngle, speed);
                transform.rotation = Quaternion.Euler(0, 0, currenAngle);
                if (currenAngle == targetAngle)
                {
                    targetAngle = UnityEngine.Random.Range(minAngle, maxAngle);
                }
                yield return null;
            }
            i = 0;
            rate = 1f / finalSnapTime;
            while (i < 1)
            {
                i += UnityEngine.Time.deltaTime * rate;
                // Lerps from the angle where phase one stopped back to defalutAngle, with i
                // running from 0 to 1 over finalSnapTime.
                transform.rotation = Quaternion.Euler(0, 0, Mathf.Lerp(currenAngle, defalutAngle, i));
                yield return null;
            }
        }
    }
}
