/*
 * An asset that lists particle prefabs and an audio clip, with a reload event effects subscribe
 * to.
 */
using Bomberman.VFX;
using UnityEngine;

namespace Bomberman.VFX {
[CreateAssetMenu(menuName = "VFX/Particle VFX")]
public class ParticleVFX : ScriptableObject {

	public ParticleObject[] particleObjects;
	public AudioClip vfXAudioClip;

	public delegate void OnReload ();
	public event OnReload onReload;
	/// <summary>
	/// The null check skips the call when no effect has subscribed.
	/// </summary>
	public void RaiseOnReload () {
		if (this.onReload != null) {
			this.onReload ();
		}
	}
}
}
