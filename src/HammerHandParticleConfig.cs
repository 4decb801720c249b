/*
 * Moves, rotates, scales and layers the hammer-hand object for a movement side by copying one
 * EachSideHammerConfig from lrupHammerObjects. The entries are indexed left, right, up, down as 0
 * to 3, and each particle system is re-aimed from the same entry. NONE and any other value leave
 * everything unchanged.
 */
using UnityEngine;

public class HammerHandParticleConfig : MonoBehaviour
{	
	public EachSideHammerConfig[] lrupHammerObjects;
	public ParticleSystem[] particles;
	public SpriteRenderer thisSprite;

	/// <summary>
	/// Sets the configs.
	/// </summary>
	/// <param name="side">Side.</param>
	public void SetConfigs(MovementSide side)
	{
		switch(side)
		{
		case MovementSide.NONE:
			
			break;
		case MovementSide.LEFT:
			SetProperties(lrupHammerObjects[0]);
			break;
		case MovementSide.RIGTH:
			SetProperties(lrupHammerObjects[1]);
			break;
		case MovementSide.UP:
			SetProperties(lrupHammerObjects[2]);
			break;
		case MovementSide.DOWN:
			SetProperties(lrupHammerObjects[3]);
			break;
		default:
			
			break;
		}
	}
	public void Enable()
	{
		gameObject.SetActive(true);
	}
	public void Disable()
	{
		gameObject.SetActive(false);
	}
	/// <summary>
	/// Sets the properties.
	/// </summary>
	/// <param name="config">Config.</param>
	private void SetProperties(EachSideHammerConfig config)
	{
		transform.localPosition=config.position;
		transform.localEulerAngles=config.eulerAngles;
		thisSprite.sortingOrder=config.spriteRenderQueue;
		transform.localScale=config.scaling;
		// Entry i of particleShapeAngles and particlesEulerAngles belongs to particles[i], so both
		// arrays need at least as many items as particles.
		for(int i=0;i<particles.Length;i++)
		{
			ParticleSystem.ShapeModule sharpe=particles[i].shape;
			sharpe.angle=config.particleShapeAngles[i];
			particles[i].transform.localEulerAngles=config.particlesEulerAngles[i];
		}
	}
}
