/*
 * Test script. T switches the first particle system's emission to 20 per second over time; D
 * switches it to 1 per unit of distance travelled.
 */
using UnityEngine;


namespace TestLab
{
	public class ParticleEmissionChange : MonoBehaviour
	{

		public ParticleSystem[] thisParticleSystems;

		/// <summary>
		/// The module is a struct, but setting its fields writes directly to the particle system it
		/// came from.
		/// </summary>
		public ParticleSystem.EmissionModule emissionModule;

		// Use this for initialization
		void Start()
		{
			emissionModule = thisParticleSystems[0].emission;
		}

		// Update is called once per frame
		void Update()
		{
		
			if (Input.GetKeyDown(KeyCode.T))
			{
				emissionModule.type = ParticleSystemEmissionType.Time;
				emissionModule.rate = 20.0f;
			}


			if (Input.GetKeyDown(KeyCode.D))
			{
				emissionModule.type = ParticleSystemEmissionType.Distance;
				emissionModule.rate = 1.0f;
			}
		}
	}
}
