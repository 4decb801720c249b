/*
 * Spins its object every frame at a random rate chosen once at start.
 */
using UnityEngine;
using System;

public class AutoRotate : MonoBehaviour
{
    Vector3 rotation;

	void Start ()
    {
        // The Euler-rate vector points in a random direction and always has length 50.
        rotation = UnityEngine.Random.onUnitSphere * 50f;
	}
	
	void Update ()
    {
        transform.Rotate(rotation * Time.deltaTime);
	}
}
