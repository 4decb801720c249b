/*
 * Tracks whether one box is open, clearing the flag each time it is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class Gift : MonoBehaviour
{
    public bool isOpen;
    public Image boxImage;

    private void OnEnable()
    {
        isOpen = false;
    }
}
