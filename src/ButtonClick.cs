/*
 * Tracks which of four on-screen direction buttons is held, as a unit vector in axis: side 0 is
 * left, 1 right, 2 up and 3 down.
 */
using UnityEngine;

public class ButtonClick : MonoBehaviour {

    public Vector2 axis;

    public void OnDown(int side)
    {
        axis = Vector2.zero;
        if (side == 0)
        {
            axis = -Vector2.right;
        }
        else if (side == 1)
        {
            axis = Vector2.right;
        }
        else if (side == 2)
        {
            axis = Vector2.up;
        }
        else if (side == 3)
        {
            axis = -Vector2.up;
        }
    }

    public void OnUp(int side)
    {
        // A release clears axis only if axis still belongs to the released side. For example, hold
        // left, then press up so axis becomes up, then release left: axis stays up.
        if (side == 0 && axis ==  -Vector2.right)
        {
            axis = Vector2.zero;
        }
        else if (side == 1 && axis == Vector2.right)
        {
            axis = Vector2.zero;
        }
        else if (side == 2 && axis == Vector2.up)
        {
            axis = Vector2.zero;
        }
        else if (side == 3 && axis == -Vector2.up)
        {
            axis = Vector2.zero;
        }
    }
}
