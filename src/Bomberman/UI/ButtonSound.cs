/*
 * Plays the shared button-click sound through SoundManager whenever this UI element is clicked.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Bomberman.UI
{
    public class ButtonSound : MonoBehaviour, IPointerClickHandler
    {
        public void OnPointerClick(PointerEventData eventData)
        {
            SoundManager.Instance.PlayButtonClick();
        }
    }
}
