/*
 * Test script. When enabled, it loads every sprite under the Resources path Test1. On the S key,
 * it shows the sprite named by spriteName on a SpriteRenderer and copies that sprite's region of
 * its texture into a new texture on a mesh material.
 */
using UnityEngine;
using System.Linq;

public class Test  : MonoBehaviour
{
    public Sprite[] allSprite;

    public SpriteRenderer spriteRender;

    public MeshRenderer render;
  
    public string spriteName;



    void OnEnable()
    {
        allSprite = Resources.LoadAll<Sprite>("Test1");
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.S))
        {
            SetSprite();
        }
    }
    Sprite GetSprite(string name)
    {
        // First throws if no loaded sprite has this name.
        return allSprite.First(x => x.name.Equals(name));

    }
    void SetSprite()
    {
        Sprite currentSprite = GetSprite(spriteName);

        spriteRender.sprite = currentSprite;

        Texture2D texture = currentSprite.texture;

        Rect rect = currentSprite.textureRect;

        // textureRect is measured in texture pixels from the bottom-left, which matches the row
        // order of GetPixels. So the argument named top is really the offset of the lowest row.
        Texture2D cropTexture = CropTexture(texture, (int)rect.x, (int)rect.y, (int)rect.width, (int)rect.height);

        render.material.mainTexture = cropTexture;

    }

    /// <summary>
    /// First clamps the rectangle to the source bounds. Example: left -10 with width 50 becomes
    /// left 0 with width 40. If nothing is left, it returns null. Otherwise it copies pixel rows
    /// from mip level 0 into a new RGBA32 texture without mipmaps.
    /// </summary>
    public Texture2D CropTexture(Texture2D pSource, int left, int top, int width, int height)
    {

        if (left < 0)
        {
            width += left;
            left = 0;

        }

        if (top < 0)
        {
            height += top;
            top = 0;
        }

        if (left + width > pSource.width)
        {

            width = pSource.width - left;
        }

        if (top + height > pSource.height)
        {
            height = pSource.height - top;
        }

        if (width <= 0 || height <= 0)
        {
            return null;
        }

        // GetPixels requires the source texture to be readable.
        Color[] aSourceColor = pSource.GetPixels(0);

        Texture2D croppedTexture = new Texture2D(width, height, TextureFormat.RGBA32, false);

        //This will hold our pixel array until we can SetPixels
        int lenght = width * height;
        Color[] aColor = new Color[lenght];
        //Nifty for loop that goes through the pSource and adds it to the new texture

        int p = 0;
        for (int i = 0; i < height; i++)
        {
            // Row-major index: source row (i + top) starts at that row times the source width,
            // then left is added.
            int lRowStart = (i + top) * pSource.width + left;
            for (int j = 0; j < width; j++)
            {
                aColor[p++] = aSourceColor[lRowStart++];
            }
        }

        croppedTexture.SetPixels(aColor);
        croppedTexture.Apply();

        return croppedTexture;
    }
}
