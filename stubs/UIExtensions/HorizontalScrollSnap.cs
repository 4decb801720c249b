// Stand-in for UI Extensions' HorizontalScrollSnap: pages are the children of its content (first child); GoToScreen moves the content to a page at once.
namespace UnityEngine.UI.Extensions
{
    public class HorizontalScrollSnap : MonoBehaviour
    {
        public void GoToScreen(int screenIndex)
        {
            RectTransform content = transform.childCount > 0 ? transform.GetChild(0) as RectTransform : null;
            if (content != null && content.childCount > 0)
            {
                Vector3 page = content.GetChild(Mathf.Clamp(screenIndex, 0, content.childCount - 1)).localPosition;
                content.localPosition = new Vector3(-page.x, content.localPosition.y, content.localPosition.z);
            }
        }
    }
}
