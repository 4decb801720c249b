/*
 * Sets the sprite once, at start, to the current theme's sprite looked up by spriteName.
 */
using UnityEngine;

public class ThemeSprite : MonoBehaviour
{
    public string spriteName;
    public SpriteRenderer associatedSprite;
  
    void Start()
    {
        associatedSprite.sprite = ThemeManager.Instance.GetSpriteByName(spriteName);
    }

   
}
