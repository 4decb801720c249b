/*
 * Shows a hammer-hand effect that turns with the player. Start loads the "HammerHand" asset.
 * Initialize clones its first prefab under bMan.specialPowers, takes its HammerHandParticleConfig,
 * sets it up for LEFT, resets the character's sprite color to white, prepares audio and disables
 * the config. Emit and Stop enable or disable the config, play or stop the audio and set
 * isEmitting.
 */
using Bomberman.VFX;
using UnityEngine;

namespace Bomberman.VFX {

public class HammerHandVFX : BaseVFX {

	#region PUBLIC_VARIABLES
	public ParticleVFX vfx;
	#endregion PUBLIC_VARIABLES

	#region PRIVATE_VARIABLES
	private HammerHandParticleConfig config;
	#endregion PRIVATE_VARIABLES

	#region PUBLIC_FUNCTIONS
	public override void Initialize() {

		// The clone's root must carry HammerHandParticleConfig, because GetComponent returns null
		// otherwise and the next line fails.
		this.config = GameObject.Instantiate (this.vfx.particleObjects[0].particlePrefab).GetComponent<HammerHandParticleConfig> ();
		this.config.transform.SetParent (this.bMan.specialPowers);
		this.config.SetConfigs (MovementSide.LEFT);
		this.bMan.bomberManAnimationController.spriteRenderer.color = Color.white;
		this.InitAudio (this.vfx.vfXAudioClip, true);
		this.MaintainAudio (this.vfxAudio, 0.5f);

		this.config.Disable ();
	}

	#endregion PUBLIC_FUNCTIONS

	#region VIRTAUL_METHODS
	public override void Emit () {
		this.isEmitting = true;
		this.config.Enable ();
		this.vfxAudio.Play ();
	}

	public override void Stop () {		
		this.isEmitting = false;
		this.config.Disable ();
		this.vfxAudio.Stop ();
		this.PowerDestroy ();
	}

	public override void OnRun (MovementSide movementSide) {
		this.config.SetConfigs (movementSide);
	}

	public override void OnStop () {			
		
	}
	#endregion VIRTAUL_METHODS

	#region LIFE_CYCLE_METHODS
	public override void Start () {
		base.Start ();
		this.vfx = Resources.Load<ParticleVFX> ("HammerHand");
		if (this.vfx != null) {
			this.Initialize ();
			this.vfx.onReload += OnReload;
		}
	}

	public override void Update () {
		base.Update ();
		if (this.isEmitting) {
			// While the effect is emitting, the config is set from bMan.lastSide every frame, so
			// it follows the latest direction even when OnRun is not called.
			this.config.SetConfigs (this.bMan.lastSide);
		}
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
