/*
 * Serializable holder for an AnimationCurve that starts as a straight line from (0,0) to (1,1).
 */
using System;
using UnityEngine;

[Serializable]
public class Curve
{
	public AnimationCurve curve = AnimationCurve.Linear (0f, 0f, 1f, 1f);
}
