/*
 * Moves the object in the x-y plane by the drag of the first touch, scaled by speed and frame
 * time.
 */
using UnityEngine;

public class MoveControl : MonoBehaviour
{
	const float speed = 3;
        
	void Update ()
    {
        float vertical;
        float horizontal;
        GetMobile (out horizontal, out vertical);
		// deltaPosition is measured in screen pixels. For example, a 10-pixel drag at 60 fps moves
		// the object 10 × 3 / 60 = 0.5 units.
		transform.position += new Vector3(horizontal, vertical) * speed * Time.deltaTime;
	}

    void GetMobile(out float h, out float v)
    {
        // When there is no touch, or the first touch is not moving this frame, both values are
        // zero, so the object stays put.
        if (Input.touchCount > 0)
        {
            var touch = Input.GetTouch (0);
            if (touch.phase == TouchPhase.Moved)
            {
                Vector2 deltaV = Input.GetTouch (0).deltaPosition;
                h = deltaV.x;
                v = deltaV.y;
            }
            else
                h = v = 0;
        }
        else
            h = v = 0;
    }

    void GetDesktop(out float h, out float v)
    {
        h = Input.GetAxis ("Horizontal");
        v = Input.GetAxis ("Vertical");
    }
}
