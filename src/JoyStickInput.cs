/*
 * Reduces the analog UI joystick to one of four unit directions every frame and serves that
 * direction through IInput. Bomb presses set by OnBomb are held until GetInteractButton reads
 * them.
 */
using UnityEngine;
using UnityEngine.UI;

public class JoyStickInput : MonoBehaviour, IInput {

    public Joystick uiJoystick;
    [Range(0.1f, 0.7f)]
    public float axisThreshold = 0.2f;
    public Vector2 axis;
    public bool enableThreshold;
    public Vector2 debugAxis;
    GUISkin guiSkin;
    public bool isInteractBomb;

    void Update()
    {
        SetJoystickMovementSide();
    }

    void SetJoystickMovementSide()
    {
        var x = uiJoystick.JoystickAxis.x;
        var y = uiJoystick.JoystickAxis.y;
        // debugAxis only mirrors the raw joystick values for inspection; the direction logic reads
        // x and y directly.
        debugAxis.x = x;
        debugAxis.y = y;


        var absX = Mathf.Abs(x);
        var absY = Mathf.Abs(y);


        if (enableThreshold == false)
        {
            // The dominant axis wins and vertical is checked first, so an exact diagonal such as
            // (0.5, 0.5) gives up. Zero input falls through to zero.
            if (y > 0 && absY >= absX)
            {
                axis = Vector2.up;
            }
            else if (y < 0 && absY >= absX)
            {
                axis = -Vector2.up;
            }
            else if (x < 0 && absX >= absY)
            {
                axis = -Vector2.right;
            }
            else if (x > 0 && absX >= absY)
            {
                axis = Vector2.right;
            }
            else
            {
                axis = Vector2.zero;
            }
        }
        else
        {
            // With the threshold on, the dominant axis must also reach axisThreshold. With 0.2,
            // (0.15, 0.1) yields zero while (0.3, 0.1) yields right.
            if (y > 0 && absY >= absX && y >= axisThreshold)
            {
                axis = Vector2.up;
            }
            else if (y < 0 && absY >= absX && y <= -axisThreshold)
            {
                axis = -Vector2.up;
            }
            else if (x < 0 && absX >= absY && x <= -axisThreshold)
            {
                axis = -Vector2.right;
            }
            else if (x > 0 && absX >= absY && x >= axisThreshold)
            {
                axis = Vector2.right;
            }
            else
            {
                axis = Vector2.zero;
            }
        }
    }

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

    public void OnBomb()
    {
        isInteractBomb = true;
    }
}
