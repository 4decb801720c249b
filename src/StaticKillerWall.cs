/*
 * Keeps the object's 2D collider active only for the first half second after waking, then disables
 * it for good.
 */
using UnityEngine;
using System.Collections;

public class StaticKillerWall : MonoBehaviour {

	// Use this for initialization
	void Awake () {
	
        StartCoroutine(DeactiveCollider());
	}

    IEnumerator DeactiveCollider()
    {
        yield return new WaitForSeconds(0.5f);

        GetComponent<Collider2D>().enabled = false;
    }
}
