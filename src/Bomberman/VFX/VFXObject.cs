/*
 * Holds a list of game objects plus an audio clip; BigBombVFX spawns only the first entry.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Bomberman.VFX {

[System.Serializable]
public class VFXObject {
	public List<GameObject> gameObjects;
	public AudioClip vfxAudioClip;
}
}
