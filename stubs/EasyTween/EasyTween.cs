// Stand-in for the EasyTween UI tween component: no animation here, opening shows the target at once and closing hides it.
using UnityEngine;

public class EasyTween : MonoBehaviour
{
    public RectTransform rectTransform;
    bool isOpen;

    public void OpenCloseObjectAnimation()
    {
        SetOpen(!isOpen);
    }

    public void OpenObjectAnimation()
    {
        SetOpen(true);
    }

    public void ChangeSetState(bool opened)
    {
        isOpen = opened;
    }

    public bool GetOpenState()
    {
        return isOpen;
    }

    void SetOpen(bool open)
    {
        isOpen = open;
        (rectTransform != null ? rectTransform.gameObject : gameObject).SetActive(open);
    }
}
