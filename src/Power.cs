/*
 * Power kinds, plus a serializable entry that pairs a power with a sprite and a color.
 */
using UnityEngine;
using System;

public enum Power
{
	EXTRA_BOMB, POWER_SIZE, SPEED_UP, SHIELD, INVISIBLE, 
	WALL_XRAY, REVERSE_CONTROL, BOMB_CONTROL,
	WAll_THROUGH, SLAWMOTION, AD, MIX, NONE
}

[Serializable]
public struct PowerSprite
{
	// Properties
	public Power power;
	public Sprite sprite;
	public Color powerColor;
	/// <summary>
	/// The field is still serialized but is hidden in the inspector.
	/// </summary>
	[HideInInspector]
	public Texture2D powerTexture;
}
