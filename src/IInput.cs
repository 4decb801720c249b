/*
 * Input source polled for integer horizontal and vertical axes and an interact button state.
 */
using UnityEngine;

public interface IInput
{
    int GetHorizontal();
    int GetVertical();
    bool GetInteractButton();
}
