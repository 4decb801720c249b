/*
 * Plays the fireman effect. Start loads the "Fireman2" ParticleVFX asset. Initialize clones each
 * particle prefab under bMan.specialPowers and puts each clone's ParticleSystems into one row of a
 * jagged array. Emit plays every system, tints the character's SpriteRenderer with a color parsed
 * from an HTML string, switches it to the "Sprites/Icy" shader and plays audio. Stop sets the
 * sprite back to white and "Sprites/Default", stops all systems and calls PowerDestroy.
 */
using Bomberman.VFX;
using UnityEngine;

namespace Bomberman.VFX {

public class FiremanVFX : BaseVFX {

	#region PUBLIC_VARIABLES
	public ParticleVFX vfx;
	#endregion PUBLIC_VARIABLES

	#region PRIVATE_VARIABLES
	private GameObject[] particleGameObjects;
	private ParticleSystem[][] particleSystems;
	private ParticleSystem.EmissionModule emissionModule;
	private SpriteRenderer thisSpriteRenderer;
	#endregion PRIVATE_VARIABLES

	#region PUBLIC_FUNCTIONS
	public override void Initialize() {

		this.particleGameObjects = new GameObject[this.vfx.particleObjects.Length];
		this.particleSystems = new ParticleSystem[this.vfx.particleObjects.Length][];
		for(int i = 0; i < this.vfx.particleObjects.Length; i++) {
			this.particleGameObjects [i] = GameObject.Instantiate (this.vfx.particleObjects [i].particlePrefab);
			this.particleSystems [i] = this.particleGameObjects [i].GetComponentsInChildren<ParticleSystem> ();
			this.particleGameObjects [i].transform.SetParent (this.bMan.specialPowers);
			this.particleGameObjects [i].transform.localPosition = Vector3.zero;
			// Each clone's systems get their configured speed as soon as the row exists, before
			// any Emit.
			this.SetVFXConfig (i);
		}

		this.InitAudio (this.vfx.vfXAudioClip, true);
		this.MaintainAudio (this.vfxAudio, 0.5f);
	}

	#endregion PUBLIC_FUNCTIONS

	#region VIRTAUL_METHODS
	public override void Emit () {
		for(int i = 0; i < this.particleSystems.Length; i++) {
			for(int j = 0; j < this.particleSystems[i].Length; j++) {
				this.particleSystems [i] [j].Play ();
			}
		}

		Color fire = new Color ();
		// The string uses the eight-digit #RRGGBBAA form, so it sets alpha as well as the color
		// channels.
		ColorUtility.TryParseHtmlString ("#FF7105FF", out fire);
		this.thisSpriteRenderer.color = fire;
		// Shader.Find looks the shader up by name on every call and returns null if that shader is
		// not part of the build.
		this.thisSpriteRenderer.material.shader = Shader.Find ("Sprites/Icy");	

		this.vfxAudio.Play ();
	}

	public override void Stop () {				
		// Stop restores the white tint and the default sprite shader whatever Emit applied, before
		// it stops the particles.
		this.thisSpriteRenderer.color = Color.white;
		this.thisSpriteRenderer.material.shader = Shader.Find ("Sprites/Default");	
		for(int i = 0; i < this.particleSystems.Length; i++) {
			for(int j = 0; j < this.particleSystems[i].Length; j++) {
				this.particleSystems[i][j].Stop ();
			}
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
		this.vfx = Resources.Load<ParticleVFX> ("Fireman2");
		if (this.vfx != null) {
			this.Initialize ();
			// The handler is removed in OnDestroy so the asset's event no longer refers to this
			// component after it is destroyed.
			this.vfx.onReload += OnReload;
		}

		this.thisSpriteRenderer = this.GetComponent<SpriteRenderer> ();
	}

	public void OnDestroy () {
		if (this.vfx != null) {
			this.vfx.onReload -= OnReload;
		}
	}
	#endregion

	#region PRIVATE_METHODS
	private void SetVFXConfig (int index) {
		for(int i = 0; i < particleSystems[index].Length; i++) {
			// Row index gets the speed of particleObjects[index]. A speed of 0.5, for example,
			// makes every system in that clone run at half speed.
			this.particleSystems[index][i].playbackSpeed = this.vfx.particleObjects [index].playbackSpeed;
		}	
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
