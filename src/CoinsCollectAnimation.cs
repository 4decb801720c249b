/*
 * Each time the object is enabled, it flies from its current position to the gameplay view's coin
 * icon over time seconds, eased by the curve, and then destroys itself.
 */
using UnityEngine;
using System.Collections;

public class CoinsCollectAnimation : MonoBehaviour
{
	
	public AnimationCurve animationCurve;
	
	public float time;
	
	void OnEnable ()
	{
		StartCoroutine (AnimateCoin ());
	}
	
	IEnumerator AnimateCoin ()
	{
		float i = 0;
		// With time 0.5 the rate is 2, so i reaches 1 after about half a second.
		float rate = 1f / time;
		Vector3 from = transform.position;
		
		Vector3 to = Camera.main.ScreenToWorldPoint (GUIManager.Instance.gamePlayView.coin.transform.position);
		while (i < 1f) {
			i += rate * Time.deltaTime;
			transform.position = Vector3.Lerp (from, to, animationCurve.Evaluate (i));
			yield return 0;
		}
		Destroy (gameObject);
		
	}
	
}
