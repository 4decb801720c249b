// Stand-in for Unity's UI graphics (no engine here): plain data holders for Text, Image and RawImage.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        const float LineHeight = 16;
        public string text = "";
        public float preferredHeight => (text ?? "").Split('\n').Length * LineHeight;
    }

    public class Image : MaskableGraphic
    {
        float fill = 1;
        public Sprite sprite;
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }
}
