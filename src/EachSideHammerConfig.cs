/*
 * Saved setup for one side: transform values, sorting order, and per-particle shape angles and
 * rotations.
 */
using UnityEngine;

[System.Serializable]
public class EachSideHammerConfig 
{
	public Vector3 position;
	public Vector3 eulerAngles;
	public Vector3 scaling;
	public int spriteRenderQueue;
	public float[] particleShapeAngles;
	public Vector3[] particlesEulerAngles;
}
