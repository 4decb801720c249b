/*
 * Pairs a particle prefab with the playback speed that effects give its systems.
 */
using UnityEngine;

namespace Bomberman.VFX {
[System.Serializable]
public class ParticleObject {
	public GameObject particlePrefab;
	public float playbackSpeed;
}
}
