/*
 * Timed bomb that goes off blastTime seconds after Awake. It hides itself, spawns a centre flame
 * and a line of flames in each of four directions, and sets off whatever each line's raycast hits
 * first. It then destroys itself, with all its child flames, after blastOverTime. Chain reactions
 * reach Blast from another bomb's hit effect.
 */
using UnityEngine;
using System;

public class Bomb : MonoBehaviour
{
    #region Public Variables
    public BomberMan associatedMan;
    public BoxCollider2D boxCollider;
    public int cellModular;
    public int size;
    public GameObject blastParticle;
    public float blastTime = 1.0f;
    public float blastOverTime = 1.0f;
    public LayerMask mask;
    public bool isMine = true;
    #endregion

    #region Unity Functions
    void Awake()
    {
        Invoke("Blast", blastTime);
    }

    #endregion


    #region Public Functions

    public void Blast()
    {
        // A disabled collider marks a bomb that has already gone off, so a chained call and the
        // pending Invoke cannot both run it.
        if (!GetComponent<Collider2D>().enabled)
        {
            return;
        }

        transform.GetComponent<SpriteRenderer>().enabled = false;
        GetComponent<Collider2D>().enabled = false;


        GameObject particle = Instantiate(blastParticle, transform.position, blastParticle.transform.rotation);
        // Parenting each flame to the bomb lets the delayed Destroy below remove them all
        // together.
        particle.transform.parent = transform;

        GenerateBlastParticle(Vector3.right);
        GenerateBlastParticle(Vector3.left);
        GenerateBlastParticle(Vector3.down);
        GenerateBlastParticle(Vector3.up);

        Destroy(gameObject, blastOverTime);

        //Delegate Call to for Dynamic wall generation
        if (isMine)
        {
            EventDelegates.RaiseOnBombBlast();
        }


        SoundManager.Instance.PlayBlastSound();
    }

    #endregion

    #region Private Functions

    private void GenerateBlastParticle(Vector3 direction)
    {
        size = associatedMan.flame_Size;
        // The ray starts 4 units out from the bomb and reaches cellModular times (size - 2). The
        // first collider on mask ends the flame line.
        RaycastHit2D hit = Physics2D.Raycast(transform.position + direction * 4.0f, direction, cellModular * (size - 2), mask);
        

        int end = size;
        if (hit)
        {
            ApplyHitEffect(hit);
            // The line is cut to the hit distance divided by 8, truncated. A hit 24 units away
            // gives end 3, so flames go at 8 and 16 and stop short of the hit object. With no hit
            // and size 3, the same two flames appear.
            end = (int)(Vector3.Distance(hit.transform.position, transform.position) / 8);
        }

        for (int i = 1; i < end; i++)
        {
            Vector3 particlePos = transform.position + direction * 8.0f * i;
            GameObject particle = Instantiate(blastParticle, particlePos, blastParticle.transform.rotation);
            particle.transform.parent = transform;
        }
    }

    private void ApplyHitEffect(RaycastHit2D hit)
    {
        if (hit.transform.CompareTag("DynamicWall"))
        {
            hit.transform.GetComponent<DynamicWall>().DestroyBrick(false);
        }
        else if (hit.transform.CompareTag("Bomb"))
        {
            hit.transform.GetComponent<Bomb>().Blast();
        }
        else if (hit.transform.CompareTag("Power"))
        {
            Destroy(hit.transform.gameObject);
        }
    }

    #endregion
}
