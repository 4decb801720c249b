/*
 * At start, builds a sprite from the texture's bottom-left 100 by 100 pixels with a centred pivot
 * and shows it.
 */
using UnityEngine;
	
public class Testert : MonoBehaviour {
	
	public SpriteRenderer demo;
	
public Texture2D t;
	
// Use this for initialization
	void Start () {

Sprite newSp = Sprite.Create(t, new Rect(0, 0, 100, 100), new Vector2(0.5f,0.5f), 100.0f);

demo.sprite = newSp;
	}
	
}
