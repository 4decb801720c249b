/*
 * Spawns a soul on the grid. On wake it moves its three particle systems to the BomberMan sorting
 * layer and registers its cell and itself with the grid generator; OnDestroy undoes both. Each
 * enable plays a timed particle sequence.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Soul : MonoBehaviour {

	// Global Variables are declared below 
	public AnimationCurve animationCurve;
	public GameObject soulingParticle;
	public GameObject soudlGenertatingParticle;
	public ParticleSystem particleSystem;
	public ParticleSystem particleSystem1;
	public ParticleSystem particleSystem2;

    void Awake()
    {
        particleSystem.GetComponent<Renderer>().sortingLayerName = "BomberMan";
        particleSystem1.GetComponent<Renderer>().sortingLayerName = "BomberMan";
        particleSystem2.GetComponent<Renderer>().sortingLayerName = "BomberMan";
        GridGenerator.Instance.UpdateSoulCell(transform.position, true);
        GridGenerator.Instance.generatedSouls.Add(this);
    }

	void OnEnable()
	{
		StartCoroutine(StartSouling());
	}

    public void OnDestroy()
    {
        GridGenerator.Instance.UpdateSoulCell(transform.position, false);
        GridGenerator.Instance.generatedSouls.Remove(this);
    }

    private IEnumerator StartSouling()
	{
		soulingParticle.SetActive(true);

		yield return new WaitForSeconds(1f);

		// The collider stays off for the first second after enabling, so no 2D collisions with the
		// soul can happen before then.
		GetComponent<BoxCollider2D>().enabled = true;

		yield return new WaitForSeconds(2f);

		// This runs three seconds after enabling. Only the generating particle is switched off;
		// the souling particle stays active.
		soudlGenertatingParticle.SetActive(false);
	}
}
