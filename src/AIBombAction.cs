using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Bombs place
/// 
/// If close to cell center
/// If has bomb
///     If kill opponent and i'm safe 
///         logic
///         if has moving path
///             place
///     Else If destroy wall and power cells and his in safe cell
///         If there is any wall in all side or any power cell then i will wait
///         If none that and there is wall left bomb
/// 
/// </summary>
public class AIBombAction : AIAction {

    public BomberManPhoton thisMan;
    public AIConfig aiConfigs;

    private List<MovementSide> movementSides = new List<MovementSide>() { MovementSide.DOWN, MovementSide.LEFT, MovementSide.RIGTH, MovementSide.UP };

    public AIBombAction(BomberManPhoton bMan, AIConfig aiConfigs)
    {
        this.thisMan = bMan;
        this.aiConfigs = aiConfigs;
    }

    public void PerformAction()
    {
        if (thisMan.HasBomb() && thisMan.IsImInCloseToCellForBombPlacement())
        {
            if (thisMan.logData)
                Debug.Log("Inside first Con");

            if (aiConfigs.canKillOpponent && GridGenerator.Instance.IsAnyPlayerInMyRadius(thisMan) && thisMan.IsImInSafeCell() && HasMovingPathAvailable())
            {
                if (thisMan.logData)
                    Debug.Log("Inside second Con");

                thisMan.OnAIBombPlaceCommand();
            }
            else if (CanPlaceBomb())
            {
                if (thisMan.logData)
                    Debug.Log("Inside thris Con");

                thisMan.OnAIBombPlaceCommand();
            }
        }
    }

    private bool CanPlaceBomb()
    {
        bool result = false;
        // take me to next cell
        Vector3 nextCell = thisMan.GetMyNextMovingCell();
        // if my next moving cell is valid.
        if (GridGenerator.Instance.IsSafeCell(thisMan.myCell))
        {
            if (GridGenerator.Instance.IsStaticCell(nextCell) || GridGenerator.Instance.IsSafeCell(nextCell) || GridGenerator.Instance.IsDynamicWallCell(nextCell))
            {
                // if next cell is wall or power up
                if ((IsThereWall() && aiConfigs.canBreakBrick) || (aiConfigs.canDestroyPowerUps && IsTherePowerUp()))
                {
                    if (aiConfigs.protectOtherAIs && GridGenerator.Instance.IsAnyOtherAIPlayerInMyRadius(thisMan))
                    {
                        // dont do anything
                        result = false;
                    }
                    else
                    {
                        result = HasMovingPathAvailable();
                    }
                }
            }
        }

        return result;
    }

    private MovementSide GetSafeSideMovementSide(bool[,] safeCells)
    {
        Vector3 cellPos = thisMan.myCell;
        // works only in empty cell
        //get four cell in empty cell
        //check safe cell in them
        //if yes get the side
        //if no go to next depth 
        List<Vector3> checkedCells = new List<Vector3>();
        List<CellTree> cells = new List<CellTree>();
        List<CellTree> childList = new List<CellTree>();
        CellTree rootCell = new CellTree { cell = cellPos, parentCellTree = null }; ;
        cells.Add(rootCell);
        childList.Add(rootCell);
        checkedCells.Add(cellPos);

        while (true)
        {
            List<CellTree> subCellList = new List<CellTree>();
            foreach (CellTree node in childList)
            {
                List<Vector3> childCells = GetNearestEmptyCells(node.cell);
                foreach (Vector3 childCell in childCells)
                {
                    if (!checkedCells.Contains(childCell) && !IsThereBomb(childCell))
                    {
                        checkedCells.Add(childCell);

                        CellTree child = new CellTree { cell = childCell, parentCellTree = node };
                        cells.Add(child);
                        subCellList.Add(child);

                        if (GridGenerator.Instance.IsSafeCell(safeCells, childCell))
                        {
                            Vector3 targetCell = GetSecondChild(child).cell;
#if UNITY_EDITOR
                            Debug.Log("Tree Cell : "+targetCell);
                            Debug.Log("CELL TREE : " + cellPos + PrintTreeCells(child));
#endif
                            if (GetTreeLength(child) < 5)
                                return GetMovementSideBasedOnDirection(thisMan.myCell, targetCell);
                            else
                                return MovementSide.NONE;
                        }
                    }
                }
            }
            childList = subCellList;
            if (subCellList.Count == 0)
                break;
        }
        return MovementSide.NONE;
    }

    private int GetTreeLength(CellTree tree)
    {
        if (tree.parentCellTree == null)
            return 1;
        else
            return 1 + GetTreeLength(tree.parentCellTree);
    }

    private MovementSide GetMovementSideBasedOnDirection(Vector3 from, Vector3 to)
    {
        Vector3 pathDir = (to - from).normalized;
        Vector3 absPathDir = pathDir;
        absPathDir.x = Mathf.Abs(absPathDir.x);
        absPathDir.y = Mathf.Abs(absPathDir.y);
        if (absPathDir.x > absPathDir.y)
        {
            if (pathDir.x > 0f)
                return MovementSide.RIGTH;
            else
                return MovementSide.LEFT;
        }
        else
        {
            if (pathDir.y > 0)
                return MovementSide.UP;
            else
                return MovementSide.DOWN;
        }
    }

    private CellTree GetSecondChild(CellTree tree)
    {
        if (tree.parentCellTree.parentCellTree == null)
            return tree;
        else
            return GetSecondChild(tree.parentCellTree);
    }

    private List<Vector3> GetNearestEmptyCells(Vector3 cell)
    {
        List<Vector3> rCells = new List<Vector3>();
        for (int i = 0; i < movementSides.Count; i++)
        {
            if (GridGenerator.Instance.IsEmptyCell(thisMan.GetNextMovingCell(movementSides[i], cell)))
                rCells.Add(thisMan.GetNextMovingCell(movementSides[i], cell));
        }

        return rCells;
    }

    private bool IsThereBomb(Vector3 cell)
    {
        if (GridGenerator.Instance.IsBombCell(cell) && thisMan.myCell != cell)
            return true;
        else
            return false;
    }

    private string PrintTreeCells(CellTree tree)
    {
        if (tree.parentCellTree == null)
            return " S : " + tree.cell;
        else
            return " S : " + tree.cell + PrintTreeCells(tree.parentCellTree);
    }

    private bool HasMovingPathAvailable()
    {
        Vector3 myCell = thisMan.myCell;
        bool[,] safeCells = GridGenerator.Instance.GetNewSafeCellArray();
        GridGenerator.Instance.UpdateSafeCell(safeCells, myCell, false);
        for (int i = 0; i < movementSides.Count; i++)
        {
            RemoveSafeCellOnThisPath(safeCells, myCell, movementSides[i]);
        }

        return GetSafeSideMovementSide(safeCells) != MovementSide.NONE;
    }

    private void RemoveSafeCellOnThisPath(bool[,] safeCells, Vector3 bombCell, MovementSide side)
    {
        int flame_Size = thisMan.flame_Size;
        Vector3 dir = thisMan.GetDirectionBasedOnMovementSide(side);
        for (int i = 1; i < flame_Size; i++)
        {
            Vector3 nextCell = thisMan.GetNextMovingCell(dir, bombCell, i);
            if (GridGenerator.Instance.IsEmptyCell(nextCell))
                GridGenerator.Instance.UpdateSafeCell(safeCells, nextCell, false);
            else
                break;
        }
    }

    private bool IsThereWall()
    {
        if (IsThereWallInThisDirection(-Vector3.right) ||
            IsThereWallInThisDirection(Vector3.right) ||
            IsThereWallInThisDirection(-Vector3.up) ||
            IsThereWallInThisDirection(Vector3.up))
        {
            if (aiConfigs.canFollowPowerUp)
            {
                if (!(IsAnyPowerUpAffectedByThisBomb(-Vector3.right) ||
                    IsAnyPowerUpAffectedByThisBomb(Vector3.right) ||
                    IsAnyPowerUpAffectedByThisBomb(-Vector3.up) ||
                    IsAnyPowerUpAffectedByThisBomb(Vector3.up)))
                {
                    return true;
                }
            }
            else
                return true;
        }
        return false;
    }

    private bool IsTherePowerUp()
    {
        if (IsTherePowerUpInThisDirection(-Vector3.right) ||
            IsTherePowerUpInThisDirection(Vector3.right) ||
            IsTherePowerUpInThisDirection(-Vector3.up) ||
            IsTherePowerUpInThisDirection(Vector3.up))
        {
            return true;
        }

        return false;
    }

    private bool IsAnyPowerUpAffectedByThisBomb(Vector3 direction)
    {
        int flame_Size = thisMan.flame_Size;
        for (int i = 1; i < flame_Size; i++)
        {
            Vector3 nextCell = thisMan.GetNextMovingCell(direction, thisMan.myCell, i);
            int[] rc = GridGenerator.Instance.GetRowColumn(nextCell);
            if (GridGenerator.Instance.cellInfos[rc[0], rc[1]].IsStaticWall)
                return false;
            else if (GridGenerator.Instance.cellInfos[rc[0], rc[1]].IsDynamicWall)
                return false;
            else if (GridGenerator.Instance.cellInfos[rc[0], rc[1]].IsSoulCell)
                return false;
            else if (GridGenerator.Instance.cellInfos[rc[0], rc[1]].IsPowerUpCell)
                return true;
        }

        return false;
    }

    private bool IsThereWallInThisDirection(Vector3 direction)
    {
        int flame_Size = thisMan.flame_Size;
        for (int i = 1; i < flame_Size; i++)
        {
            Vector3 nextCell = thisMan.GetNextMovingCell(direction, thisMan.myCell, i);
            int[] rc = GridGenerator.Instance.GetRowColumn(nextCell);
            if (GridGenerator.Instance.cellInfos[rc[0], rc[1]].IsStaticWall)
                return false;
            else if (GridGenerator.Instance.cellInfos[rc[0], rc[1]].IsDynamicWallInDestroyMode)
                return false;
            else if (GridGenerator.Instance.cellInfos[rc[0], rc[1]].IsDynamicWall)
                return true;
        }

        return false;
    }

    private bool IsTherePowerUpInThisDirection(Vector3 direction)
    {
        int flame_Size = thisMan.flame_Size;
        for (int i = 1; i < flame_Size; i++)
        {
            Vector3 nextCell = thisMan.GetNextMovingCell(direction, thisMan.myCell, i);
            int[] rc = GridGenerator.Instance.GetRowColumn(nextCell);
            if (GridGenerator.Instance.cellInfos[rc[0], rc[1]].IsStaticWall)
                return false;
            else if (GridGenerator.Instance.cellInfos[rc[0], rc[1]].IsDynamicWall)
                return false;
            else if (GridGenerator.Instance.cellInfos[rc[0], rc[1]].IsPowerUpCell)
                return true;
        }

        return false;
    }

    private void CheckForSideChange()
    {
        if (!HasSafeCellOnSide(thisMan.lastSide))
        {
            thisMan.lastSide = thisMan.GetReverseSide(thisMan.lastSide);
        }
    }

    private bool HasSafeCellOnSide(MovementSide side)
    {
        Vector3 nextCell = thisMan.GetMyNextMovingCell();
        if (GridGenerator.Instance.IsEmptyCell(nextCell))
        {
            List<MovementSide> emptySide = new List<MovementSide>() { MovementSide.DOWN, MovementSide.LEFT, MovementSide.RIGTH, MovementSide.UP };
            emptySide.Remove(thisMan.GetReverseSide(side));
            for (int i = 0; i < emptySide.Count; i++)
            {
                if (GridGenerator.Instance.IsEmptyCell(thisMan.GetNextMovingCell(emptySide[i], nextCell)))
                {
                    return true;
                }
            }
        }

        return false;
    }
}
