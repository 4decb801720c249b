/*
 * Serializable list of sprites alongside a list of float interval speeds.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public struct IdealAnimations
{
    public List<Sprite> sprites;
    public List<float> spriteIntervalSpeed;
}
