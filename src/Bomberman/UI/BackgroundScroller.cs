/*
 * Moves this element sideways as a ScrollRect scrolls. The ScrollRect's horizontal position inside
 * the minNormalValue to maxNormalValue window is mapped to 0..1, and that value slides the element
 * between two points fixed in Start.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Bomberman.UI
{
    public class BackgroundScroller : MonoBehaviour
    {

        public RectTransform target;
        public float distance = 2;
        public float minNormalValue;
        public float maxNormalValue;
        public ScrollRect scrollRect;
        RectTransform rectTransform;
        Vector3 fromPos;
        Vector3 toPos;

        void Start()
        {
            rectTransform = GetComponent<RectTransform>();
            // The end points sit distance world units to the right and left of where the scroll
            // rect is at Start. Later moves of the scroll rect do not change them.
            fromPos = scrollRect.transform.position + Vector3.right * distance;
            toPos = scrollRect.transform.position + Vector3.left * distance;
        }

        void Update()
        {
            rectTransform.position = Vector3.Lerp(fromPos, toPos, GetNormalizedValue());
        }

        /// <summary>
        /// For example, min 0.2, max 0.8 and scroll 0.5 give 0.5, the midpoint. Vector3.Lerp clamps
        /// its factor, so values outside the window pin the element to one end.
        /// </summary>
        float GetNormalizedValue()
        {
            return ((scrollRect.horizontalNormalizedPosition - minNormalValue) / (maxNormalValue - minNormalValue));
        }
    }
}
