/*
 * A bonus-round coin that picks a random multiplier on Awake and shows the matching counter
 * sprite. When collected, it adds that many coins to the user's total. It then flies to the
 * top-bar coin counter, shrinking to a quarter size, before destroying itself.
 */
using UnityEngine;
using System.Collections;
using System;
public class BonusCoin : MonoBehaviour
{
	public Transform coin;

	public int coinMultiplier;
	public SpriteRenderer coinCounterRenderer;
	public float rotationSpeed = 150;
	private bool rotate=true;
	public AnimationCurve animationCurve;
	
	void Awake ()
	{
		// Integer Random.Range excludes the upper bound, so values run from 1 to 9 and the sprite
		// index from 0 to 8. This means coinCounterSprites needs at least nine entries.
		coinMultiplier = UnityEngine.Random.Range (1, 10);
		coinCounterRenderer.sprite = GameManager.Instance.coinCounterSprites [coinMultiplier-1];
	}
	
	void Update ()
	{
	}
	
	public void MoveToTop ()
	{
		rotate = false;
		coin.rotation = Quaternion.identity;
		DataManager.Instance.UserData.UserCoins = DataManager.Instance.UserData.UserCoins + coinMultiplier;
		GetComponent<BoxCollider2D> ().enabled = false;
		StartCoroutine (MoveToTopBar (0.5f));
	}
	
	IEnumerator MoveToTopBar (float time)
	{
		float i = 0;
		float rate = 1f / time;
		// The top-bar element's transform position is treated as a screen point and converted to
		// world space.
		Vector3 targetPosition = Camera.main.ScreenToWorldPoint (GUIManager.Instance.topBarView.bonusRoundBar.userCoins.transform.position);
		Vector3 fromPosition = transform.position;
		while (i < 1f) {
			i += rate * Time.deltaTime;
			transform.position = Vector3.Lerp (fromPosition, targetPosition, animationCurve.Evaluate (i));
			transform.localScale = Vector3.Lerp (Vector3.one, Vector3.one * 0.25f, animationCurve.Evaluate (i));
			yield return 0;
		}
		Destroy (gameObject);
		
	}
	
}
