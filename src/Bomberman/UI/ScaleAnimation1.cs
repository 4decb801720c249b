using UnityEngine;

namespace Bomberman.UI
{
    // Idle pulse of the zone picture on Home: grows to maxScale and back while enabled; HomeView
    // turns it off while it zooms the picture itself.
    public class ScaleAnimation1 : MonoBehaviour
    {
        public float maxScale = 1.05f;
        public float time = 1f;
        private float phase;

        void OnDisable()
        {
            phase = 0f;
        }

        void Update()
        {
            phase = (phase + Time.deltaTime / time) % 2f;
            transform.localScale = Vector3.one * Mathf.Lerp(1f, maxScale, phase < 1f ? phase : 2f - phase);
        }
    }
}
