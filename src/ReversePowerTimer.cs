/*
 * Shows a per-second countdown while the reverse power lasts, then a 3-2-1-Stop pop-up, and fires
 * the static onReversePowerTimeOver event. The event also fires when StopReversePower ends the
 * power early. The countdown restarts whenever the object is enabled.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ReversePowerTimer : BaseView {
	public Text counterText;
	public int reversePowerTime;

	public Text counterText1;
	public Curve counterAnimationCurve;
	public GameObject stopCounterParent;

public delegate void OnReversePowerTimeOver();
public static event OnReversePowerTimeOver onReversePowerTimeOver;

	void OnEnable()
	{
		StartCoroutine ("StartCounterAnimation");
	}

	public static void RaiseOnReversePowerTimeOver()
	{
		if (onReversePowerTimeOver != null)
		{
			onReversePowerTimeOver ();
		}
	}

	public void StopReversePower()
	{
		// The coroutines are stopped first so the animation cannot raise the event a second time.
		StopAllCoroutines ();
		if (onReversePowerTimeOver != null) {
			onReversePowerTimeOver ();
		}
		HideView ();
	}

	IEnumerator StartCounterAnimation()
	{
		// Example: with reversePowerTime 10 the text counts 10 down to 3, one step per second. The
		// 3-2-1-Stop pop-up, about two seconds long, covers the rest.
		for (int i = 0; i < reversePowerTime-2; i++) {
			counterText.text = "REVERSE POWER END IN "+(reversePowerTime-i)+" SECONDS.";
			yield return new WaitForSeconds (1);
		}

		StartCoroutine ("StartStopCounterAnimation");
	}

	IEnumerator StartStopCounterAnimation()
	{
		stopCounterParent.gameObject.SetActive (true);

		counterText1.text = "3";

		yield return StartCoroutine (ScalAnimation (0.5f));

		counterText1.text = "2";

		yield return StartCoroutine (ScalAnimation (0.5f));

		counterText1.text = "1";

		yield return StartCoroutine (ScalAnimation (0.5f));

		counterText1.text = "Stop";

		yield return StartCoroutine (ScalAnimation (0.5f));

		stopCounterParent.gameObject.SetActive (false);

		if (onReversePowerTimeOver != null) {
			onReversePowerTimeOver ();
		}


		gameObject.SetActive (false);
	}

	IEnumerator ScalAnimation(float time)
	{
		float lerp = 0;
		// Example: a time of 0.5 gives a rate of 2, so lerp reaches 1 in about half a second at
		// any frame rate. Meanwhile the text grows from 1x to 6x along the curve and fades in.
		float rate = 1 / time;
		Color col = counterText1.color;

		while (lerp < 1) {
			lerp += rate * Time.deltaTime;
			counterText1.transform.localScale = Vector3.Lerp (Vector3.one,Vector3.one*6, counterAnimationCurve.curve.Evaluate(lerp));
			col.a = Mathf.Lerp (0, 1, lerp);
			counterText1.color = col;
			yield return 0;
		}
	}
}
