/*
 * Shows a shield effect. Start loads the "Shield" asset. Initialize clones its first prefab under
 * bMan.specialPowers and keeps the ParticleSystem on the clone's root. Emit plays it with audio
 * and tells SoundManager the shield is on. Stop stops both, calls PowerDestroy and then tells
 * SoundManager the shield is off.
 */
using Bomberman.VFX;
using UnityEngine;

namespace Bomberman.VFX {

public class ShieldVFX : BaseVFX {

	#region PUBLIC_VARIABLES
	public ParticleVFX vfx;
	#endregion PUBLIC_VARIABLES

	#region PRIVATE_VARIABLES
	private ParticleSystem particles;
	#endregion PRIVATE_VARIABLES

	#region PUBLIC_FUNCTIONS
	public override void Initialize() {

		// The ParticleSystem must sit on the prefab root. A system placed only on children would
		// leave particles null.
		this.particles = GameObject.Instantiate (this.vfx.particleObjects[0].particlePrefab).GetComponent<ParticleSystem> ();
		this.particles.transform.SetParent (this.bMan.specialPowers);
		this.particles.transform.localPosition = Vector3.zero;
		this.InitAudio (this.vfx.vfXAudioClip, true);
		this.MaintainAudio (this.vfxAudio, 0.8f);
	}

	#endregion PUBLIC_FUNCTIONS

	#region VIRTAUL_METHODS
	public override void Emit () {
		this.isEmitting = true;
		this.particles.Play ();
		this.vfxAudio.Play ();
		// PlayShieldTrigger gets true here and false in Stop, so each activation is paired with a
		// deactivation.
		SoundManager.Instance.PlayShieldTrigger (true);
	}

	public override void Stop () {		
		this.isEmitting = false;
		this.particles.Stop ();
		this.vfxAudio.Stop ();
		this.PowerDestroy ();
		SoundManager.Instance.PlayShieldTrigger (false);
	}

	public override void OnRun (MovementSide movementSide) {		
		
	}

	public override void OnStop () {			
		
	}
	#endregion VIRTAUL_METHODS

	#region LIFE_CYCLE_METHODS
	public override void Start () {
		base.Start ();
		this.vfx = Resources.Load<ParticleVFX> ("Shield");
		if (this.vfx != null) {
			this.Initialize ();
			this.vfx.onReload += OnReload;
		}
	}

	public override void Update() {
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
	#endregion PRIVATE_METHODS
	#region EVENTS
	private void OnReload() {
		for(int i = 0; i < this.vfx.particleObjects.Length; i++) {
			this.SetVFXConfig (i);
		}
	}
	#endregion EVENTS
}
}
