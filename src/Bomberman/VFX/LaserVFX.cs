/*
 * Draws a laser and a cross marker that follow the player's facing. Start loads the "Laser" asset.
 * Initialize clones particleObjects[0] as the laser and particleObjects[1] as the cross under
 * bMan.specialPowers, both hidden. Emit and Stop toggle both objects and isEmitting, with no
 * audio, and Stop also calls PowerDestroy. Update places both objects from bMan.lastSide every
 * frame.
 */
using Bomberman.VFX;
using UnityEngine;

namespace Bomberman.VFX {

public class LaserVFX : BaseVFX {

	#region PUBLIC_VARIABLES
	public ParticleVFX vfx;
	#endregion PUBLIC_VARIABLES

	#region PRIVATE_VARIABLES
	private GameObject laserPrefab;
	private GameObject crossParticle;
	private Transform laserCharacterTransform;
	private Transform crossTransform;
	private Renderer particleRenderer;
	#endregion PRIVATE_VARIABLES

	#region PUBLIC_FUNCTIONS
	public override void Initialize() {
		this.laserPrefab = GameObject.Instantiate (this.vfx.particleObjects [0].particlePrefab);
		// Passing false keeps the prefab's local position, rotation and scale under the new parent
		// instead of preserving its world placement.
		this.laserPrefab.transform.SetParent (this.bMan.specialPowers, false);

		// Index 1 requires the asset to list at least two particle objects.
		this.crossParticle = GameObject.Instantiate (this.vfx.particleObjects [1].particlePrefab);
		this.crossParticle.transform.SetParent (this.bMan.specialPowers, false);

		this.laserPrefab.SetActive (false);
		this.laserCharacterTransform = this.laserPrefab.transform;
		// Caches the Renderer on the laser root. The field stays null if the root has no Renderer.
		this.particleRenderer = this.laserCharacterTransform.GetComponent<Renderer> ();

		this.crossParticle.SetActive (false);
		this.crossTransform = this.crossParticle.transform;
	}
	#endregion PUBLIC_FUNCTIONS

	#region VIRTAUL_METHODS
	public override void Emit () {
		this.isEmitting = true;
		this.laserPrefab.SetActive (true);
		this.crossParticle.SetActive (true);
	}

	public override void Stop () {
		this.isEmitting = false;
		this.laserPrefab.SetActive (false);
		this.crossParticle.SetActive (false);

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
		this.vfx = Resources.Load<ParticleVFX> ("Laser");
		if (this.vfx != null) {
			this.Initialize ();
		}
	}

	public override void Update() {
		if (this.isEmitting) {
			// LEFT and RIGTH mirror each other on x. UP and DOWN move only the laser, so the cross
			// keeps the position from the last side that set it, and NONE leaves both unchanged.
			// For example, going LEFT and then UP leaves the cross at (-0.36, 0.34).
			switch (this.bMan.lastSide) {

			case MovementSide.NONE:
				break;

			case MovementSide.LEFT:
				this.laserCharacterTransform.localPosition = new Vector3 (-0.29f, 0, 0);
				this.crossTransform.localPosition = new Vector3 (-0.36f, 0.34f, 0);	
				break;

			case MovementSide.RIGTH:
				this.laserCharacterTransform.localPosition = new Vector3 (0.29f, 0, 0);
				this.crossTransform.localPosition = new Vector3 (0.36f, 0.34f, 0);	
				break;

			case MovementSide.UP:
				this.laserCharacterTransform.localPosition = new Vector3 (0.036f, -0.284f, 0);						
				break;

			case MovementSide.DOWN:			
				this.laserCharacterTransform.localPosition = new Vector3 (0, -0.1f, 0);
				break;
			}
		}
	}
	#endregion
}
}
