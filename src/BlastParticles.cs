/*
 * Pooled blast effect that records its owning bomber and turns on its hit collider and both
 * particle systems when spawned. On despawn it turns the collider off at once and hands itself
 * back to the "BlastParticle" pool after a 0.8 second delay.
 */
using UnityEngine;

public class BlastParticles : MonoBehaviour {
    public BomberManPhoton associatedMan;
    public ParticleSystem p1;
    public ParticleSystem p2;
    public BoxCollider2D blastCollider;
	
    public void Initialize(BomberManPhoton associatedMan)
    {
        blastCollider.enabled = true;

        p1.GetComponent<Renderer>().sortingLayerName = "Power";
        p2.GetComponent<Renderer>().sortingLayerName = "Power";

        this.associatedMan = associatedMan;

        var color = associatedMan.bombBlastParticleColor;
        p1.gameObject.SetActive(true);
        p2.gameObject.SetActive(true);
    }

    /// <summary>
    /// Only records the owner; the collider and particle objects keep whatever state they already
    /// had.
    /// </summary>
    public void InitializeFireMan(BomberManPhoton associatedMan)
    {
        this.associatedMan = associatedMan;
    }

    public void DespawnMe()
    {
        blastCollider.enabled = false;
        PoolManager.Pools["BlastParticle"].Despawn(this.transform, 0.8f);
    }

	
}
