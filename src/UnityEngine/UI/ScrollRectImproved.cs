namespace UnityEngine.UI
{
    // A ScrollRect that tells SmoothScrollbar the size of its bar: the share of the content (this
    // object's first child) that its own rect shows, 1 when all of it fits.
    public class ScrollRectImproved : ScrollRect
    {
        public float GetHorizontalScrollbarSize()
        {
            return VisibleShare(true);
        }

        public float GetVerticalScrollbarSize()
        {
            return VisibleShare(false);
        }

        private float VisibleShare(bool horizontal)
        {
            RectTransform view = transform as RectTransform;
            RectTransform content = transform.childCount > 0 ? transform.GetChild(0) as RectTransform : null;
            if (view == null || content == null)
            {
                return 1f;
            }
            float shown = horizontal ? view.rect.width : view.rect.height;
            float whole = horizontal ? content.rect.width : content.rect.height;
            return whole > shown ? shown / whole : 1f;
        }
    }
}
