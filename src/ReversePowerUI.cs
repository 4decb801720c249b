/*
 * Plays a 3-2-1-Starts pop-up each time the object is enabled, then raises the static
 * onReverseStartCounterAnimationOver event and disables itself. Each step takes about half a
 * second, so listeners hear the event roughly two seconds after enabling.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ReversePowerUI : MonoBehaviour {
	public Curve counterAnimationCurve;
	public Text counterText;
public delegate void OnCounterAnimationOver();
public static event OnCounterAnimationOver onReverseStartCounterAnimationOver;

	void OnEnable()
	{
		StartCoroutine (StartCounterAnimation ());
	}

	void RaiseOnCounterAnimationOver()
	{
		if (onReverseStartCounterAnimationOver != null)
		{
			onReverseStartCounterAnimationOver ();
		}
	}

	IEnumerator StartCounterAnimation()
	{
		counterText.text = "3";

		yield return StartCoroutine (ScalAnimation (0.5f));

		counterText.text = "2";

		yield return StartCoroutine (ScalAnimation (0.5f));

		counterText.text = "1";

		yield return StartCoroutine (ScalAnimation (0.5f));

		counterText.text = "Starts";
	
		yield return StartCoroutine (ScalAnimation (0.5f));

		RaiseOnCounterAnimationOver ();

		gameObject.SetActive (false);
	}

	IEnumerator ScalAnimation(float time)
	{
		float lerp = 0;
		float rate = 1 / time;
		Color col = counterText.color;

		while (lerp < 1) {
			lerp += rate * Time.deltaTime;
			// The text scales from zero up to its normal size along the curve, while alpha rises
			// linearly.
			counterText.transform.localScale = Vector3.Lerp (Vector3.zero,Vector3.one, counterAnimationCurve.curve.Evaluate(lerp));
			col.a = Mathf.Lerp (0, 1, lerp);
			counterText.color = col;
			yield return 0;
		}
	}
}
