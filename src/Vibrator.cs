/*
 * On every FixedUpdate, moves the object to its Start position plus a random offset within
 * ±effector on x and y, leaving z unchanged.
 */
using UnityEngine;

public class Vibrator : MonoBehaviour {

	public Vector2 effector;

	Vector3 initPos;

	// Use this for initialization
	void Start () {
		initPos = this.transform.localPosition;
	}
	
	void FixedUpdate () {
		this.transform.localPosition = new Vector3 (
			initPos.x + Random.Range(-effector.x, effector.x),
			initPos.y + Random.Range(-effector.y, effector.y),
			initPos.z);
	}
}
