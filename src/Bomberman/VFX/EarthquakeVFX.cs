/*
 * Swaps the player's walking sprites for earthquake sprites while the power is active. Start reads
 * the player type from BomberManAnimationController and loads the "Earthquake" SpriteVFX asset.
 * Emit saves the four direction lists from the player's PlayerAnimationConfig, puts the asset's
 * lists in their place and plays audio. Stop writes the saved lists back and calls PowerDestroy.
 * Each helper asks AnimationManager for the config again, so all of them act on whatever it
 * returns for playerType.
 */
using Bomberman.VFX;
using UnityEngine;
using System.Collections.Generic;

namespace Bomberman.VFX {

public class EarthquakeVFX : BaseVFX {

	#region PUBLIC_VARIABLES
	public SpriteVFX vfx;
	#endregion PUBLIC_VARIABLES

	#region PRIVATE_VARIABLE
	private PlayerType playerType;
	private List<Sprite> leftSideSprites;
	private List<Sprite> rightSideSprites;
	private List<Sprite> forwardSideSprites;
	private List<Sprite> backSideSprites;
	#endregion PRIVATE_VARIABLE

	#region PUBLIC_FUNCTIONS
	public override void Initialize() {
		this.InitAudio (this.vfx.spriteObject.vfXAudioClip, true);
		this.MaintainAudio (this.vfxAudio, 0.5f);
	}

	#endregion PUBLIC_FUNCTIONS

	#region VIRTAUL_METHODS
	public override void Emit () {
		// Saving must come before replacing, because the reverse order would save the earthquake
		// lists and Stop could not restore the originals. A second Emit without a Stop in between
		// has the same effect. Stop relies on an earlier Emit, since the saved fields start out
		// null.
		this.PreserveOldSprites ();
		this.ReplaceVFXSprites ();
		this.vfxAudio.Play ();
	}

	public override void Stop () {
		this.ReplaceOldSprites ();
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
		this.vfx = Resources.Load<SpriteVFX> ("Earthquake");
		this.playerType = GetComponent<BomberManAnimationController>().playerType;
		if (this.vfx != null) {
			this.Initialize ();
		}
	}
	#endregion

	#region PRIVATE_METHODS
	/// <summary>
	/// Keeps references to the current lists rather than copies. That is enough because
	/// ReplaceVFXSprites swaps list references and does not edit the lists themselves.
	/// </summary>
	private void PreserveOldSprites() {
		PlayerAnimationConfig playerAnimationConfig = AnimationManager.Instance.GetPlayerAnimConfig (this.playerType);
		this.forwardSideSprites = playerAnimationConfig.forwardSidesSprites;
		this.backSideSprites = playerAnimationConfig.backSidesSprites;
		this.leftSideSprites = playerAnimationConfig.leftSideSprites;
		this.rightSideSprites = playerAnimationConfig.rightSideSprites;
	}

	private void ReplaceOldSprites() {
		PlayerAnimationConfig playerAnimationConfig = AnimationManager.Instance.GetPlayerAnimConfig (this.playerType);
		playerAnimationConfig.forwardSidesSprites = this.forwardSideSprites;
		playerAnimationConfig.backSidesSprites = this.backSideSprites;
		playerAnimationConfig.leftSideSprites = this.leftSideSprites;
		playerAnimationConfig.rightSideSprites = this.rightSideSprites;
	}

	private void ReplaceVFXSprites() {
		PlayerAnimationConfig playerAnimationConfig = AnimationManager.Instance.GetPlayerAnimConfig (this.playerType);
		playerAnimationConfig.forwardSidesSprites = this.vfx.spriteObject.forwardSprites;
		playerAnimationConfig.backSidesSprites = this.vfx.spriteObject.backSprites;
		// Left and right receive the same leftRightSprites list, so both sides show identical
		// frames.
		playerAnimationConfig.leftSideSprites = this.vfx.spriteObject.leftRightSprites;
		playerAnimationConfig.rightSideSprites = this.vfx.spriteObject.leftRightSprites;
	}
	#endregion PRIVATE_METHODS
}
}
