/*
 * Controls a power-up pickup on the grid. It registers itself with GridGenerator on Awake and
 * unregisters on OnDestroy, and it shows a sprite and tinted particles for its Power. It ends in
 * one of three ways: a normal pickup fades the sprite over animationTime, a magnet pickup shrinks
 * and slides to the bomber, and DestroyMe plays the destroy particles. Each path disables the
 * BoxCollider2D first, so the pickup cannot be taken twice. Each path destroys the game object at
 * its end, and the fade and destroy paths first wait for their particles to stop.
 */
using UnityEngine;
using System.Collections;

public class BomberManPower : MonoBehaviour
{
	
	public SpriteRenderer spriteRenderer;
	public Power power = Power.NONE;
	public AnimationCurve powerAnimationCurve;
	public float animationTime = 1f;
	public ParticleSystem specialPowerPickParticles;
	public ParticleSystem powerPickParticles;
	public ParticleSystem magneticGrabParticles;
	public ParticleSystem[] innerParticles;
	public ParticleSystem[] destroyParticles;
	
	#region PARTICLES
	
	/// <summary>
	/// Puts the power's texture on the magnet-grab particles. It then tints each inner particle
	/// system with the power's colour while keeping that system's own start alpha, and triples its
	/// playback speed.
	/// </summary>
	void SetParticles (Sprite sprite)
	{
		Texture2D texture = GameManager.Instance.GetPowerTexture (power);
		Color color = GameManager.Instance.GetPowerSpriteColor (power);
		ParticleSystemRenderer renderer = magneticGrabParticles.GetComponent<ParticleSystemRenderer> ();
		renderer.material.mainTexture = texture;
		
		color.a = 0.1f;
		for (int i = 0; i < innerParticles.Length; i++) {
			color.a = innerParticles [i].startColor.a;
			innerParticles [i].startColor = color;
			innerParticles [i].playbackSpeed = 3f;
		}
	}
	
	/// <summary>
	/// Needs at least three destroyParticles. Element 2 ends with the power texture and a white
	/// tint, and the others take the power colour, each keeping its own start alpha.
	/// </summary>
	public void DestroyMe ()
	{
		Color color = GameManager.Instance.GetPowerSpriteColor (power);
		ParticleSystemRenderer renderer = destroyParticles [2].GetComponent<ParticleSystemRenderer> ();
		
		for (int i = 0; i < destroyParticles.Length; i++) {
			destroyParticles [i].Play ();
			color.a = destroyParticles [i].startColor.a;
			destroyParticles [i].startColor = color;
			
		}
		color = Color.white;
		color.a = destroyParticles [2].startColor.a;
		destroyParticles [2].startColor = color;
		
		renderer.material.mainTexture = GameManager.Instance.GetPowerTexture (power);
		
		spriteRenderer.enabled = false;
		GetComponent<BoxCollider2D> ().enabled = false;
		// The sprite and collider go at once, but Destroy waits until the first destroy particle
		// system stops.
		StartCoroutine (WaitAndDestroy ());
	}
	
	#endregion
	
	#region MONOBEHAVIOUR_FUNC
	
	/// <summary>
	/// OnDestroy undoes this registration, so the grid's power list and power-up cell flag follow
	/// this object's lifetime.
	/// </summary>
	public void Awake ()
	{
		GridGenerator.Instance.generatedPowers.Add (this);
		GridGenerator.Instance.UpdatePowerUpCell(this.transform.localPosition, true);
		
	}
	
	public void OnDestroy ()
	{
		GridGenerator.Instance.UpdatePowerUpCell (transform.localPosition, false);
		GridGenerator.Instance.generatedPowers.Remove (this);
	}
	#endregion
	
	#region ANIMATIONS
	
	/// <summary>
	/// NONE leaves the sprite and particles unchanged, and MIX gets its sprite but skips the
	/// particle tinting.
	/// </summary>
	public void SetPower (Power power)
	{
		
		this.power = power;
		if (power != Power.NONE) {
			
			Sprite sprite = GameManager.Instance.GetPowerSprite (power);
			spriteRenderer.sprite = sprite;
			if (power != Power.MIX) {
				SetParticles (sprite);
			}
		}
	}
	
	
	/// <summary>
	/// Unregisters from the grid before the animation runs, so the cell reads as free at once
	/// rather than when the object is destroyed.
	/// </summary>
	public void AnimatePowerEffect (Transform bMan)
	{
		GridGenerator.Instance.UpdatePowerUpCell(transform.localPosition, false);
		GridGenerator.Instance.generatedPowers.Remove(this);
		
		
		GetComponent<BoxCollider2D>().enabled = false;
		StartCoroutine (AnimatePower (bMan));
		if (power == Power.MIX) {
			specialPowerPickParticles.Play ();
		} else {
			powerPickParticles.Play ();
		}
		
	}
	
	public void AnimatePowerPickByDumb ()
	{
		DestroyMe ();
	}
	
	/// <summary>
	/// Progress i rises at 1/animationTime per second, so animationTime 1 gives about one second.
	/// Alpha follows the curve from 1 to 0. The object is destroyed only after both pick particle
	/// systems have stopped.
	/// </summary>
	IEnumerator AnimatePower (Transform bMan)
	{
		float i = 0;
		float rate =1/ animationTime;
		SpriteRenderer ren = GetComponent<SpriteRenderer> ();
		Color c = ren.color;
		
		while (i < 1f) {
			i += rate*Time.deltaTime;
			c.a = Mathf.Lerp (1f, 0f, powerAnimationCurve.Evaluate (i));
			ren.color = c;
			yield return 0;
		}
		
		while (specialPowerPickParticles.isPlaying || powerPickParticles.isPlaying) {
			yield return 0;
		}
		Destroy (gameObject);
	}
	
	
	public void AnimateMagnetPowerEffect (Transform bMan)
	{
		GridGenerator.Instance.UpdatePowerUpCell(transform.localPosition, false);
		GridGenerator.Instance.generatedPowers.Remove(this);
		
		GetComponent<BoxCollider2D>().enabled = false;
		StartCoroutine (AnimateMagnetPower (bMan));
		if (power == Power.MIX) {
			specialPowerPickParticles.Play ();
		} else {
			powerPickParticles.Play ();
		}
	}
	
	IEnumerator AnimateMagnetPower (Transform bMan)
	{
		float i = 0;
		// A fixed rate of 10/3 per second makes this move last about 0.3 seconds, whatever
		// animationTime is.
		float rate = 10f / 3f;
		SpriteRenderer ren = GetComponent<SpriteRenderer> ();
		Color c = ren.color;
		Vector3 fromScale = transform.localScale;
		Vector3 fromPos = transform.localPosition;
		while (i < 1f) {
			i += rate*Time.deltaTime;
			transform.localScale = Vector3.Lerp (fromScale, fromScale * 0.5f, i);
			// The target is read every frame, so the pickup follows a moving bomber. Vector3.Lerp
			// clamps i, so the last frame lands exactly on it at half scale.
			transform.localPosition = Vector3.Lerp (fromPos, bMan.transform.localPosition, i);
			yield return 0;
		}
		Destroy (gameObject);
	}
	
	#endregion
	
	/// <summary>
	/// Polls only the first destroy particle system.
	/// </summary>
	IEnumerator WaitAndDestroy ()
	{
		while (destroyParticles[0].isPlaying) {
			yield return 0;
		}
		Destroy (gameObject);
	}
}
