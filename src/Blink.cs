/*
 * Makes a sprite flash by toggling its renderer every 0.15 seconds, using a coroutine that
 * restarts itself. When the component is disabled it forces the sprite visible again.
 */
using UnityEngine;
using System.Collections;

public class Blink : MonoBehaviour {

    public SpriteRenderer sr;
    private float lastTime;
    private float time = 0.2f;
	private void OnEnable () {

        StartCoroutine("WaitAndCall", 0.15f);
	}

    void OnDisable()
    {
        sr.enabled = true;
    }

    public void DisableThread()
    {
        // Needed because disabling a component does not stop its running coroutines; the string
        // form matches how the coroutine was started.
        StopCoroutine("WaitAndCall");
        enabled = false;
        Debug.Log("Deactivating");
    }

    IEnumerator WaitAndCall(float time)
    {
        yield return new WaitForSeconds(time);
        sr.enabled = sr.enabled ? false : true;
        StartCoroutine("WaitAndCall", 0.15f);
    }

    
}
