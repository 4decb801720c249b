/*
 * On-screen stick fed by JoystickHelper: it moves to where a press starts, and a drag from there
 * gives JoystickAxis, the offset divided by radius (length at most 1). Release returns it to zero.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Joystick : MonoBehaviour
{
    public Canvas canvas;
    public Transform knob;
    public float radius = 100f;
    public Vector2 JoystickAxis;
    private Vector3 origin;

    public void SnapToPosition(Vector3 position)
    {
        transform.position = position;
    }

    public void OnBeginDrag(Vector3 position, PointerEventData eventData)
    {
        origin = position;
        OnDrag(position);
    }

    public void OnDrag(Vector3 position)
    {
        Vector3 offset = position - origin;
        float distance = Vector3.Distance(position, origin);
        if (distance > radius)
        {
            offset = offset * (radius / distance);
        }
        JoystickAxis = new Vector2(offset.x / radius, offset.y / radius);
        if (knob != null)
        {
            knob.position = origin + offset;
        }
    }

    public void OnEndDrag(Vector3 position)
    {
        JoystickAxis = Vector2.zero;
        if (knob != null)
        {
            knob.position = origin;
        }
    }
}
