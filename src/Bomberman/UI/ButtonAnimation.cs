/*
 * Plays Animator triggers when this UI element is pressed and released. The Animator must be on
 * the same GameObject and is found in Start.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Bomberman.UI
{
    public class ButtonAnimation : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        Animator animator;
        bool isDown;

        void Start()
        {
            animator = GetComponent<Animator>();
            // Without an Animator the component disables itself, and the error is logged only in
            // debug builds.
            if (animator == null)
            {
                if (Debug.isDebugBuild)
                {
                    Debug.LogError("Please assign animator component on : " + gameObject.name);
                }
                this.enabled = false;
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            animator.SetTrigger("Highlighted");
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            animator.SetTrigger("Pressed");
        }
    }
}
