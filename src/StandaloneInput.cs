/*
 * Keyboard IInput for desktop play: arrows or WASD give -1, 0 or 1 per axis, with left over right
 * and up over down when both keys are held.
 */
using UnityEngine;

public class StandaloneInput : MonoBehaviour, IInput
{
    public KeyCode interactKey;

    public int GetHorizontal()
    {        
        if (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A))
        {
            return -1;
        }

        if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D))
        {
            return 1;
        }

        return 0;
    }

    public int GetVertical()
    {
        if (Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W))
        {
            return 1;
        }

        if (Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S))
        {
            return -1;
        }

        return 0;
    }

    public bool GetInteractButton()
    {
        // GetKeyDown is true only on the frame the key goes down, so holding interactKey yields a
        // single true rather than one per frame.
        if (Input.GetKeyDown(interactKey))
        {
            return true;
        }
        return false;
    }
}
