/*
 * Reads arrow and WASD keys as -1, 0 or 1 per axis. Left is checked before right and up before
 * down, so holding both keys of a pair returns the first. The bomb button always reads false.
 */
using UnityEngine;

public class MobileInput : MonoBehaviour, IInput
{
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
        return false;
    }
}
