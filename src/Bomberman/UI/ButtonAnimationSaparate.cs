/*
 * Sets Highlighted on pointer down and Pressed on pointer up. The Animator is assigned in the
 * Inspector and may sit on another object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Bomberman.UI
{
    public class ButtonAnimationSaparate : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public Animator animator;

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
