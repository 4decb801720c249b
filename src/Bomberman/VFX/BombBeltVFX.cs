/*
 * Shows the bomb-belt effect. Start loads the "BombBelt" ParticleVFX asset. If it exists,
 * Initialize clones the first particle prefab under bMan.specialPowers, keeps the clone hidden and
 * caches the ParticleSystem on its first child. Emit shows the clone, plays the particles and
 * audio, and subscribes to bomb placement so each bomb placed plays a sound. Stop reverses all of
 * this and calls PowerDestroy. The reload handler is added in Start only when the asset loaded,
 * and OnDestroy removes it.
 */
using Bomberman.VFX;
using UnityEngine;

namespace Bomberman.VFX {

public class BombBeltVFX : BaseVFX {

	#region PUBLIC_VARIABLES
	public ParticleVFX vfx;
	#endregion PUBLIC_VARIABLES

	#region PRIVATE_VARIABLES
	private ParticleSystem particles;
	private GameObject bombBeltObject;
	#endregion PRIVATE_VARIABLES

	#region PUBLIC_FUNCTIONS
	public override void Initialize() {

		this.bombBeltObject = GameObject.Instantiate (this.vfx.particleObjects[0].particlePrefab);
		this.bombBeltObject.transform.SetParent (this.bMan.specialPowers);
		this.bombBeltObject.transform.localPosition = Vector3.zero;

		this.bombBeltObject.SetActive (false);
		// The system is read from child 0 rather than the root, so the prefab must have a first
		// child that carries a ParticleSystem.
		this.particles = this.bombBeltObject.transform.GetChild (0).GetComponent<ParticleSystem> ();
		this.InitAudio (this.vfx.vfXAudioClip, true);
		this.MaintainAudio (this.vfxAudio, 0.8f);
	}
	#endregion PUBLIC_FUNCTIONS

	#region VIRTAUL_METHODS
	public override void Emit () {
		// The handler is added only on the transition into emitting, so repeated Emit calls keep a
		// single subscription.
		if (!this.isEmitting) {
			GameManager.onBombPlace += GameManager_onBombPlace;
		}

		this.isEmitting = true;
		this.bombBeltObject.SetActive (true);
		this.particles.Play ();

		this.vfxAudio.Play ();
	}

	public override void Stop () {
		if (this.isEmitting) {
			GameManager.onBombPlace -= GameManager_onBombPlace;
		}
		this.isEmitting = false;
		this.bombBeltObject.SetActive (false);
		this.particles.Stop ();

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
		this.vfx = Resources.Load<ParticleVFX> ("BombBelt");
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

	private void GameManager_onBombPlace () {
		SoundManager.Instance.PlayBombBeltPlaced ();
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
