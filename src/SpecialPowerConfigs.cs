/*
 * Serializable settings for one power: its type, the time and strength passed to activation, and
 * its display name and info.
 */
using UnityEngine;

[System.Serializable]
public struct SpecialPowerConfigs
{
	// Properties
	public PlayerType specialPower;
	public float powerTime;
	public float powerStrength;
	public string powerName;
	public string powerInfo;
}
