/*
 * Adapts an on-screen ButtonClick direction pad to IInput by truncating its axis to -1, 0 or 1,
 * and holds a bomb press set by OnBomb until it is read once.
 */
using UnityEngine;

public class AreaInput : MonoBehaviour, IInput
{
    public ButtonClick click;
    public bool isInteractBomb;


    public int GetHorizontal()
    {
        return (int)click.axis.x;
    }

    public int GetVertical()
    {
        return (int)click.axis.y;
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
