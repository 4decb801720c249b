/*
 * Pulls power-ups toward the bomber from a patch of grid cells whose size grows with strength, and
 * shows those cells as translucent markers. Every frame Update rebuilds the cell list from the
 * bomber's current row and column and replaces the marker parent created on the previous frame. It
 * also hands any power-up found in a covered cell to the bomber. OnDestroy removes the last
 * markers.
 */
using System.Collections.Generic;
using UnityEngine;
using Bomberman.VFX;

public class PowerMagnet : PowerMan {

    public BaseVFX magnetVFX;

    /// <summary>
    /// A whole-number strength that picks the coverage tier; it shadows the Activate parameter of
    /// the same name, hence the this qualifier.
    /// </summary>
    public int powerStrength;
    /// <summary>
    /// Parent of the current frame's marker cells, recreated every frame.
    /// </summary>
    public Transform magnetCellParent;

    public override void Initialize()
    {
        base.Initialize();
        magnetVFX = GetComponent<BaseVFX>();
    }

    public override void Activate(float powerTime, float powerStrength)
    {
        base.Activate(powerTime, powerStrength);
        this.powerStrength = (int)powerStrength;
    }

    public override void Update()
    {
        base.Update();
        MagnetPower();
    }

    void MagnetPower()
    {
        // No rebuild happens while the bomber is dead, so markers from the last live frame stay in
        // place.
        if (!BomberMan.isKilled)
        {
            List<Vector2> cellsAffected = GetCellsAffectedByMagnetRadius();

            // DestroyImmediate removes the old markers now, before new ones are spawned in the
            // same frame, rather than at the end of the frame.
            if (magnetCellParent != null)
                DestroyImmediate(magnetCellParent.gameObject);

            magnetCellParent = new GameObject("MagnetCellParent").transform;
            magnetCellParent.parent = transform;


            foreach (Vector2 cell in cellsAffected)
            {
                GameObject gCell = Instantiate(GridGenerator.Instance.bombTrajectoryCell, cell, Quaternion.identity);

                Color cColor = gCell.GetComponent<SpriteRenderer>().color;
                // Alpha 0.35 makes the marker translucent without changing its colour.
                cColor.a = 0.35f;
                gCell.GetComponent<SpriteRenderer>().color = cColor;
                gCell.transform.parent = magnetCellParent;

                if (GridGenerator.Instance.IsPowerUpCell(cell))
                {
                    GameObject powerUp = GridGenerator.Instance.GetPowerUpIfThere(cell);
                    // Hands the power-up object to the bomber, which decides what to do with it.
                    BomberMan.MagnetPower(powerUp);
                }
            }
        }
    }

    /// <summary>
    /// Coverage is cumulative by tier. Tier 1 gives the bomber's own cell and four neighbours (5
    /// cells), and tier 2 adds the four diagonals (9). Tier 3 adds the cells two columns away in
    /// the same row (11), and tier 4 adds the four cells one row up or down and two columns away
    /// (15). A strength of 0 or less returns an empty list.
    /// </summary>
    List<Vector2> GetCellsAffectedByMagnetRadius()
    {
        List<Vector2> magnetCells = new List<Vector2>();
        // RC[0] is passed as the row and RC[1] as the column.
        int[] RC = GridGenerator.Instance.GetRowColumn(BomberMan.myCell);

        if (powerStrength >= 1)
        {
            AddToListIfPossible(magnetCells, RC[0], RC[1]);
            AddToListIfPossible(magnetCells, RC[0] + 1, RC[1]);
            AddToListIfPossible(magnetCells, RC[0] - 1, RC[1]);
            AddToListIfPossible(magnetCells, RC[0], RC[1] + 1);
            AddToListIfPossible(magnetCells, RC[0], RC[1] - 1);
        }

        if (powerStrength >= 2)
        {
            AddToListIfPossible(magnetCells, RC[0] - 1, RC[1] - 1);
            AddToListIfPossible(magnetCells, RC[0] - 1, RC[1] + 1);
            AddToListIfPossible(magnetCells, RC[0] + 1, RC[1] - 1);
            AddToListIfPossible(magnetCells, RC[0] + 1, RC[1] + 1);
        }


        if (powerStrength >= 3)
        {
            AddToListIfPossible(magnetCells, RC[0], RC[1] + 2);
            AddToListIfPossible(magnetCells, RC[0], RC[1] - 2);
        }

        if (powerStrength >= 4)
        {
            AddToListIfPossible(magnetCells, RC[0] - 1, RC[1] - 2);
            AddToListIfPossible(magnetCells, RC[0] - 1, RC[1] + 2);
            AddToListIfPossible(magnetCells, RC[0] + 1, RC[1] - 2);
            AddToListIfPossible(magnetCells, RC[0] + 1, RC[1] + 2);
        }

        return magnetCells;
    }

    void AddToListIfPossible(List<Vector2> magnetCells, int row, int column)
    {
        // Both bounds exclude the edge, so the first and last row and column are never covered; on
        // an 11×13 grid only rows 1–9 and columns 1–11 pass. Offsets that fall outside this range
        // are dropped without notice.
        if (row > 0 && row < GridGenerator.Instance.cellInfos.GetLength(0) - 1 && column > 0 && column < GridGenerator.Instance.cellInfos.GetLength(1) - 1)
        {
            magnetCells.Add(GridGenerator.Instance.GetCellFromRowColumn(row, column));
        }
    }
    #region Cell Visible
    void BigbombTrajectoryCell(Vector3 cell)
    {
        GameObject gCell = Instantiate(GridGenerator.Instance.staticKillerWall, cell, Quaternion.identity);

        Color cColor = gCell.GetComponent<SpriteRenderer>().color;
        cColor.a = 0.45f;
        gCell.GetComponent<SpriteRenderer>().color = cColor;
        gCell.transform.parent = transform;
        gCell.GetComponent<Collider2D>().enabled = false;
    }
    #endregion

    public override void Dispose()
    {
        base.Dispose();
    }

    public void OnDestroy()
    {
        // The markers are parented under the bomber, so removing only this component would
        // otherwise leave them behind.
        if (magnetCellParent != null)
            DestroyImmediate(magnetCellParent.gameObject);
    }
}
