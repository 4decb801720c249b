/*
 * Holds movement and bomb state that UI callbacks (OnUpAndDown, OnLeftAndRigth, OnBomb) push in,
 * and serves it through IInput. Each axis keeps its last value until the UI sets it again.
 */
using UnityEngine;

public class ArrowInput : MonoBehaviour, IInput
{
    public KeyCode interactKey;
    public int horizontalInputAxis;
    public int verticalInputAxis;
    public bool isInteractBomb;

    public int GetHorizontal()
    {
        return horizontalInputAxis;
    }

    public int GetVertical()
    {
        return verticalInputAxis;
    }

    public bool GetInteractButton()
    {
        // Reading the flag clears it, so one press yields exactly one true from GetInteractButton.
        if (isInteractBomb)
        {
            isInteractBomb = false;
            return true;
        }
        return false;
    }

    public void OnUpAndDown(int amount)
    {
        verticalInputAxis = amount;
    }

    public void OnLeftAndRigth(int amount)
    {
        horizontalInputAxis = amount;
    }

    public void OnBomb()
    {
        isInteractBomb = true;
    }
}
