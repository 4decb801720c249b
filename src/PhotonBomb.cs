/*
 * The bomb of BomberManPhoton. Placed bombs register their cell with GridGenerator; after the
 * fuse, a chained blast or a bomb bullet, the bomb blasts in four arms of the owner's flame size
 * (plus the big-bomb strength, piercing bricks, for a big bomb), breaks the first brick of each
 * arm, destroys pick-ups, chains bombs and leaves flames from the "BlastParticle" pool that kill
 * the bombers they touch. A universal bomb has no fuse: it waits for the universal blast event, or
 * blasts when its owner's universal-bomb power ends. Bombs of other devices' bombers are placed
 * through onNetworkBomb and blast here by the same rules.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PhotonBomb : MonoBehaviour
{
    #region Public Variables
    public BomberManPhoton associatedMan;
    public Transform blastParticle;
    public float blastTime = 3f;
    public float flameTime = 0.5f;
    public bool isMine = true;
    public bool isPlacedFromBombBelt;
    public bool isBigBomb;
    public bool isUniversalBomb;
    #endregion

    #region Private Variables
    internal int[] rowColumn;
    internal int size;
    internal List<int[]> reachCells = new List<int[]>();
    private float blastAt;
    private bool isBlasted;
    #endregion

    public float TimeLeft
    {
        get { return isUniversalBomb ? blastTime : Mathf.Max(0f, blastAt - Time.time); }
    }

    #region Unity Functions
    void OnEnable()
    {
        MultiPlayerGameManager.onNetworkUniversalBombBlast += OnNetworkUniversalBombBlast;
    }

    void OnDisable()
    {
        MultiPlayerGameManager.onNetworkUniversalBombBlast -= OnNetworkUniversalBombBlast;
    }

    void Update()
    {
        if (rowColumn != null && (isUniversalBomb ? !associatedMan.isUniversalBomb : Time.time >= blastAt))
        {
            Blast();
        }
    }

    void OnDestroy()
    {
        if (!isBlasted && GridGenerator.Instance)
        {
            GridGenerator.Instance.RemoveBomb(this);
        }
    }
    #endregion

    #region Public Functions
    public void InitializeBombData(BomberManPhoton man)
    {
        associatedMan = man;
        isMine = man.isMine;
        isBigBomb = man.isBigBomb;
        isUniversalBomb = man.isUniversalBomb;
        size = man.flame_Size + (isBigBomb ? man.bigBombStrength : 0);
        blastAt = Time.time + blastTime;
        rowColumn = GridGenerator.Instance.GetRowColumn(transform.position);
        GridGenerator.Instance.AddBomb(this);
    }

    public void Blast()
    {
        if (isBlasted || rowColumn == null)
        {
            return;
        }
        isBlasted = true;
        GridGenerator grid = GridGenerator.Instance;
        grid.RemoveBomb(this);
        GetComponent<SpriteRenderer>().enabled = false;
        GetComponent<Collider2D>().enabled = false;

        int bricks = 0;
        List<BlastParticles> flames = new List<BlastParticles>();
        foreach (int[] rc in grid.GetBlastCells(rowColumn, size, isBigBomb))
        {
            GridGenerator.CellInfo cell = grid.cellInfos[rc[0], rc[1]];
            Vector3 pos = grid.GetCellFromRowColumn(rc);
            if (cell.IsDynamicWall)
            {
                DynamicWall wall = cell.wall;
                if (wall != null && wall.wallHealth == 1 && !wall.isDestroying)
                {
                    bricks++;
                }
                if (wall != null)
                {
                    wall.DestroyBrick(isMine);
                }
                continue;
            }
            if (cell.IsBombCell)
            {
                grid.GetBombAt(rc).Blast();
                continue;
            }
            if (cell.IsPowerUpCell)
            {
                grid.GetPowerUpIfThere(pos).GetComponent<BomberManPower>().DestroyMe();
            }
            BlastParticles flame = PoolManager.Pools["BlastParticle"].Spawn(blastParticle, pos, Quaternion.identity).GetComponent<BlastParticles>();
            flame.Initialize(associatedMan);
            flames.Add(flame);
        }

        if (!isPlacedFromBombBelt)
        {
            associatedMan.OnBombBlast();
        }
        if (isMine)
        {
            EventDelegates.RaiseOnBombBlast();
            for (int i = 0; i < bricks; i++)
            {
                GameManager.RaiseOnBricksBroken();
            }
            if (bricks > 1)
            {
                GameManager.RaiseOnMultipleBricksBroken(bricks);
            }
        }
        if (isBigBomb)
        {
            SoundManager.Instance.PlayBigBombBlastSound();
        }
        else
        {
            SoundManager.Instance.PlayBlastSound();
        }
        StartCoroutine(EndBlast(flames));
    }
    #endregion

    #region Private Functions
    void OnNetworkUniversalBombBlast()
    {
        if (isUniversalBomb)
        {
            Blast();
        }
    }

    IEnumerator EndBlast(List<BlastParticles> flames)
    {
        yield return new WaitForSeconds(flameTime);
        foreach (BlastParticles flame in flames)
        {
            flame.DespawnMe();
        }
        Destroy(gameObject);
    }
    #endregion
}
