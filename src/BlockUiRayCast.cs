/*
 * Reports every point as invalid, so UI raycasts pass through this graphic.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlockUiRayCast : MonoBehaviour, ICanvasRaycastFilter
{
    public bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
    {
        return false;
    }
}
