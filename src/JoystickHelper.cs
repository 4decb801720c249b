/*
 * Sends one finger's touches on this object's area to the joystick. A press claims that pointer
 * ID, moves the joystick to the touch and begins its drag. Later drags and the release from that
 * same ID are passed on; other pointers are ignored. Overlay canvases get raw screen positions.
 * Other canvases get points turned into world positions on the canvas plane through its camera.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class JoystickHelper : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler
{
	public Joystick uiJoystick;
	private bool isDragStarted;
	/// <summary>
	/// -1 marks that no pointer is being tracked.
	/// </summary>
	private int currentPointerId = -1;

	/// <summary>
	/// Resets tracking so a release missed while disabled cannot block every later press.
	/// </summary>
	void OnEnable ()
	{
		isDragStarted = false;
		currentPointerId = -1;
	}

	public void OnPointerDown (PointerEventData eventData)
	{
		if (isDragStarted || currentPointerId != -1)
			return;

		isDragStarted = true;
		currentPointerId = eventData.pointerId;
		if (uiJoystick.canvas.renderMode == RenderMode.ScreenSpaceOverlay) {
			uiJoystick.SnapToPosition (eventData.position);
			uiJoystick.OnBeginDrag (eventData.position, eventData);
		} else {
			Vector3 worldPoint;
			RectTransformUtility.ScreenPointToWorldPointInRectangle (uiJoystick.canvas.transform as RectTransform, eventData.position, uiJoystick.canvas.worldCamera, out worldPoint);
			// Also moves this helper to the touch point.
			transform.position = worldPoint;
			uiJoystick.SnapToPosition (worldPoint);
			uiJoystick.OnBeginDrag (worldPoint, eventData);
		}
	}

	public void OnPointerUp (PointerEventData eventData)
	{
		if (currentPointerId == eventData.pointerId) {
			currentPointerId = -1;
			isDragStarted = false;
		} else
			return;
		if (!isDragStarted) {
			if (uiJoystick.canvas.renderMode == RenderMode.ScreenSpaceOverlay)
				uiJoystick.OnEndDrag (eventData.position);
			else {
				Vector3 worldPoint;
				RectTransformUtility.ScreenPointToWorldPointInRectangle (uiJoystick.canvas.transform as RectTransform, eventData.position, uiJoystick.canvas.worldCamera, out worldPoint);
				uiJoystick.OnEndDrag (worldPoint);
			}
		}
	}

	public void OnDrag (PointerEventData eventData)
	{
		if (currentPointerId != eventData.pointerId)
			return;
		if (uiJoystick.canvas.renderMode == RenderMode.ScreenSpaceOverlay)
			uiJoystick.OnDrag (eventData.position);
		else {
			Vector3 worldPoint;
			RectTransformUtility.ScreenPointToWorldPointInRectangle (uiJoystick.canvas.transform as RectTransform, eventData.position, uiJoystick.canvas.worldCamera, out worldPoint);
			uiJoystick.OnDrag (worldPoint);
		}
	}
}
