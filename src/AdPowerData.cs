/*
 * Serializable group of three integers, so Unity can store it and show it in the inspector.
 */
using UnityEngine;
[System.Serializable]
public struct AdPowerData
{
	// Properties
	public int bomb;
	// Burst of bomb
	public int size;
	// Height and Width of explosion
	public int speed;
	// Speed of player
}
