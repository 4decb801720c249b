// Stand-in for Unity's textures, sprites, materials, renderers and canvases (no engine here): plain data holders, nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextureFormat { RGBA32 }
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

        /// <summary>
        /// The mip level is ignored and no mip chain is kept; Unity returns that level's pixels.
        /// </summary>
        public Color[] GetPixels(int miplevel) => (Color[])pixels.Clone();
        public void SetPixels(Color[] colors) => pixels = (Color[])colors.Clone();
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect textureRect { get; private set; }

        /// <summary>
        /// pivot and pixelsPerUnit are dropped here; Unity keeps them on the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100) =>
            new Sprite { texture = texture, textureRect = rect };
    }

    public class Shader : Object
    {
        /// <summary>
        /// Gives a new shader for any name here; Unity returns null when no shader has that name.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        public Shader shader;
        public Texture mainTexture;

        public void SetTextureOffset(string name, Vector2 offset) => offsets[name] = offset;
        internal Material Copy()
        {
            var m = (Material)ShallowCopy();
            m.offsets = new Dictionary<string, Vector2>(offsets);
            return m;
        }
    }

    // Like Unity, reading material gives this renderer its own copy (a clone's renderer copies again).
    public class Renderer : Component
    {
        Material mat;
        int matOwner;
        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";

        public Material material
        {
            get
            {
                if (matOwner != id)
                {
                    mat = mat == null ? new Material() : mat.Copy();
                    matOwner = id;
                }
                return mat;
            }
            set
            {
                mat = value;
                matOwner = id;
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public Camera worldCamera;
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
        public bool interactable = true;
    }
}
