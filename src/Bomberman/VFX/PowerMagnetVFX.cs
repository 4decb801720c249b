/*
 * Shows a magnetic-field effect. Start loads the "MagneticField" asset. Initialize clones its
 * first prefab under bMan.specialPowers and caches every ParticleSystem in the clone. Emit plays
 * those systems and the audio, then starts a coroutine that ramps their playback speed from near
 * zero up to the asset's configured speed. Stop stops the systems and audio and calls
 * PowerDestroy.
 */
using Bomberman.VFX;
using UnityEngine;
using System.Collections;

namespace Bomberman.VFX {

public class PowerMagnetVFX : BaseVFX {

	#region PUBLIC_VARIABLES
	public ParticleVFX vfx;
	#endregion PUBLIC_VARIABLES

	#region PRIVATE_VARIABLES
	private ParticleSystem[] magnetParticles;
	#endregion PRIVATE_VARIABLES

	#region PUBLIC_FUNCTIONS
	public override void Initialize() {
		GameObject magnet = GameObject.Instantiate (this.vfx.particleObjects[0].particlePrefab);
		magnet.transform.SetParent (this.bMan.specialPowers);
		magnet.transform.localPosition = Vector3.zero;
		this.magnetParticles = magnet.GetComponentsInChildren<ParticleSystem> ();
		this.InitAudio (this.vfx.vfXAudioClip, true);
		this.MaintainAudio (this.vfxAudio, 0.8f);
	}
	#endregion PUBLIC_FUNCTIONS

	#region VIRTAUL_METHODS
	public override void Emit () {
		this.isEmitting = true;
		for(int i = 0; i < this.magnetParticles.Length; i++) {
			this.magnetParticles [i].Play ();
		}

		this.vfxAudio.Play ();

		// Each Emit starts a separate coroutine. The coroutine does not check isEmitting, so Stop
		// leaves it running until its ramp ends.
		StartCoroutine (this.InitMagnetTake ());
	}

	public override void Stop () {
		this.isEmitting = false;
		for(int i = 0; i < this.magnetParticles.Length; i++) {
			this.magnetParticles [i].Stop ();
		}

		this.vfxAudio.Stop ();

		this.PowerDestroy ();
	}

	public override void OnRun (MovementSide movementSide) {

	}

	public override void OnStop () {			
		
	}
	#endregion VIRTAUL_METHODS

	#region LIFE_CYCLE_METHODS
	public override void Start () {
		base.Start ();
		this.vfx = Resources.Load<ParticleVFX> ("MagneticField");
		if (this.vfx != null) {
			this.Initialize ();
			this.vfx.onReload += OnReload;
		}
	}

	public override void Update () {
		base.Update ();	
	}

	public void OnDestroy () {
		if (this.vfx != null) {
			this.vfx.onReload -= OnReload;
		}
	}
	#endregion

	#region PRIVATE_METHODS
	private void SetVFXConfig (int index) {
	}

	private void SetAPlayBackSpeed(float speed) {
		for(int i = 0; i < this.magnetParticles.Length; i++) {
			this.magnetParticles [i].playbackSpeed = speed;
		}	
	}
	#endregion PRIVATE_METHODS
	#region EVENTS
	private void OnReload() {
		for(int i = 0; i < this.vfx.particleObjects.Length; i++) {
			this.SetVFXConfig (i);
		}
	}

	/// <summary>
	/// i rises by 0.5 per second, so the ramp takes about two seconds, growing roughly 0.0083 per
	/// frame at 60 fps. The loop ends after the frame in which i first reaches 1, so the last speed
	/// set can be slightly above the configured one.
	/// </summary>
	private IEnumerator InitMagnetTake() {
		float rate = 0.5f;
		float i = 0 ;
		while (i < 1) {
			i += rate * Time.deltaTime;
			this.SetAPlayBackSpeed (i * this.vfx.particleObjects[0].playbackSpeed);
			yield return 0;
		}
	}
	#endregion EVENTS
}
}
