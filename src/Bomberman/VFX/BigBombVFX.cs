/*
 * Shows the big-bomb effect on the player. Start loads the "BigBomb" ObjectVFX asset. If the asset
 * is found, Initialize clones its first prefab under bMan.specialPowers, leaves the clone hidden
 * and prepares audio through InitAudio and MaintainAudio. Emit shows the clone, plays the audio
 * and listens for bomb placement so that a drop sound plays. Stop undoes each of these steps and
 * then calls PowerDestroy.
 */
using Bomberman.VFX;
using UnityEngine;

namespace Bomberman.VFX {

public class BigBombVFX : BaseVFX {

	#region PUBLIC_VARIABLES
	public ObjectVFX vfx;
	#endregion PUBLIC_VARIABLES

	#region PRIVATE_VARIABLES
	private GameObject bigBomb;
	#endregion PRIVATE_VARIABLES

	#region PUBLIC_FUNCTIONS
	public override void Initialize() {

		// Only gameObjects[0] is used, so the asset's list needs at least one prefab.
		this.bigBomb = GameObject.Instantiate (this.vfx.vfxObject.gameObjects [0]);
		this.bigBomb.transform.SetParent (this.bMan.specialPowers);
		this.bigBomb.transform.localPosition = Vector3.zero;

		this.bigBomb.SetActive (false);
		this.InitAudio (this.vfx.vfxObject.vfxAudioClip, true);
		this.MaintainAudio (this.vfxAudio, 0.8f);
	}

	#endregion PUBLIC_FUNCTIONS

	#region VIRTAUL_METHODS
	public override void Emit () {
		// The handler is added only when the effect is not already emitting, so calling Emit again
		// adds no second handler and each placed bomb plays the sound once.
		if (!this.isEmitting) {
			GameManager.onBombPlace += GameManager_onBombPlace;
		}

		this.isEmitting = true;
		this.bigBomb.SetActive (true);

		this.vfxAudio.Play ();
	}

	public override void Stop () {
		if (this.isEmitting) {
			GameManager.onBombPlace -= GameManager_onBombPlace;
		}
		this.isEmitting = false;
		this.bigBomb.SetActive (false);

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
		this.vfx = Resources.Load<ObjectVFX> ("BigBomb");
		if (this.vfx != null) {
			this.Initialize ();
		}
	}

	public override void Update () {
		base.Update ();
	}
	#endregion

	#region PRIVATE_METHODS
	private void SetVFXConfig (int index) {
	}

	private void GameManager_onBombPlace () {
		SoundManager.Instance.PlayBigBombDroped ();
	}
	#endregion PRIVATE_METHODS
	#region EVENTS
	private void OnReload() {
		for(int i = 0; i < this.vfx.vfxObject.gameObjects.Count; i++) {
			this.SetVFXConfig (i);
		}
	}
	#endregion EVENTS
}
}
