/*
 * Swipe control: a drag on this area longer than minSwipeDistance moves the bomber the way it
 * mostly went until the finger lifts; a tap without a swipe places a bomb.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SwipeInput : MonoBehaviour, IInput, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    public float minSwipeDistance = 30f;
    public Vector2 axis;
    public bool isInteractBomb;
    private Vector2 startPosition;
    private bool isSwiped;

    public int GetHorizontal()
    {
        return (int)axis.x;
    }

    public int GetVertical()
    {
        return (int)axis.y;
    }

    public bool GetInteractButton()
    {
        if (isInteractBomb)
        {
            isInteractBomb = false;
            return true;
        }
        return false;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        startPosition = eventData.position;
        isSwiped = false;
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector2 delta = eventData.position - startPosition;
        float absX = Mathf.Abs(delta.x), absY = Mathf.Abs(delta.y);
        if (absX < minSwipeDistance && absY < minSwipeDistance)
        {
            return;
        }
        isSwiped = true;
        axis = absX >= absY ? (delta.x > 0 ? Vector2.right : -Vector2.right) : (delta.y > 0 ? Vector2.up : -Vector2.up);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!isSwiped)
        {
            isInteractBomb = true;
        }
        axis = Vector2.zero;
    }
}
