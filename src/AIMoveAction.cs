/*
 * Chooses the next movement side for one computer-controlled player each time PerformAction is
 * called, and writes the choice into thisMan.lastSide instead of returning it. PerformAction reads
 * the player's position and surroundings, then takes one of two routes: an escape search for the
 * nearest safe cell, or a goal search that walks a priority list of power-ups, walls, an opponent
 * and random wandering. Every search is a breadth-first search outward from the player's cell.
 * Each keeps only the first step of the path it finds and turns it into a side with
 * GetMovementSideBasedOnDirection. The row/column searches share the isCellsUsed grid and the
 * emptyCells buffer, so each one clears or overwrites them before use and two searches must not
 * run interleaved. Cell state comes from the GridGenerator singleton and the behaviour switches
 * come from aiConfigs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


public class AIMoveAction : AIAction
{
    /// <summary>
    /// Visited flags for the row/column searches, indexed [row, column]. Each search calls
    /// ClearUsedCells first, because flags left over from an earlier search would hide cells from
    /// the next one.
    /// </summary>
    bool[,] isCellsUsed;
    /// <summary>
    /// Behaviour switches read throughout: isSmart chooses how safety is judged, and the canFollow
    /// flags and canMakeDumbMistakes gate the goal and escape choices.
    /// </summary>
    public AIConfig aiConfigs;
    /// <summary>
    /// The controlled player. Its lastSide is both the input (the current heading) and the output
    /// of every decision method here.
    /// </summary>
    public BomberManPhoton thisMan;
    /// <summary>
    /// Fixed search order DOWN, LEFT, RIGTH, UP. Lists built in this order keep it, and both
    /// index-based searches and movementSideRowColumns rely on the same order.
    /// </summary>
    List<MovementSide> movementSides = new List<MovementSide>() { MovementSide.DOWN, MovementSide.LEFT, MovementSide.RIGTH, MovementSide.UP };
    /// <summary>
    /// Row/column offsets paired by index with movementSides. The i-th offset is added to a
    /// row/column pair to reach the neighbour searched for the i-th side.
    /// </summary>
    List<int[]> movementSideRowColumns = new List<int[]> { new int[] { -1, 0 }, new int[] { 1, 0 }, new int[] { 0, -1 }, new int[] { 0, 1 } };
    /// <summary>
    /// Reusable scratch buffer of four row/column pairs, one per side, filled by
    /// UpdateNearestCells. A pair of -1, -1 marks a side whose neighbour is not an empty cell.
    /// </summary>
    List<int[]> emptyCells = new List<int[]> { new int[] { -1, -1 }, new int[] { -1, -1 }, new int[] { -1, -1 }, new int[] { -1, -1 } };
    /// <summary>
    /// Used only by Shuffle. Random side picks elsewhere use UnityEngine.Random.
    /// </summary>
    System.Random rng = new System.Random();
    /// <summary>
    /// Allocates the visited grid once, sized from the GridGenerator singleton, so the grid must
    /// already exist when this action is built. The two extra rows and columns match the bounds
    /// used by ClearUsedCells.
    /// </summary>
    public AIMoveAction(BomberManPhoton bMan, AIConfig aiConfigs)
    {
        thisMan = bMan;
        this.aiConfigs = aiConfigs;
        isCellsUsed = new bool[GridGenerator.Instance.gridRows + 2, GridGenerator.Instance.gridColums + 2];
    }
    /// <summary>
    /// Resets every visited flag. It loops over the same gridRows + 2 by gridColums + 2 bounds used
    /// to allocate isCellsUsed in the constructor.
    /// </summary>
    void ClearUsedCells()
    {
        for (int i = 0; i < GridGenerator.Instance.gridRows + 2; i++)
        {
            for (int j = 0; j < GridGenerator.Instance.gridColums + 2; j++)
            {
                isCellsUsed[i, j] = false;
            }
        }
    }
    /// <summary>
    /// Used when the player has a safe neighbour. If the corridor it stands in is not a closed dead
    /// end, it plans a new goal. Otherwise it stops the player, and only writes NONE when the side
    /// is not already NONE.
    /// </summary>
    void SetSideWhenNotStucked(bool isAllPathClosed)
    {
        if (!isAllPathClosed)
        {
            SetPathFindingMovementSide();
        }
        else if (thisMan.lastSide != MovementSide.NONE)
        {
            thisMan.lastSide = MovementSide.NONE;
        }
    }
    /// <summary>
    /// Moves the player back onto the centre of its current cell, or stops it when it is already
    /// close enough to that centre. The unsafe-cell check runs after this, so in a blast zone the
    /// escape path overrides the centring move.
    /// </summary>
    void MoveCloseToSafeCell()
    {
        if (thisMan.IsImInMoreCloseToCell())
            thisMan.lastSide = MovementSide.NONE;
        else
            thisMan.lastSide = GetMovementSideBasedOnDirection(thisMan.transform.localPosition, thisMan.myCell);
        if (!GridGenerator.Instance.IsSafeCell(thisMan.GetMyCell()))
        {
            SetSafeMovementSidePath();
        }

    }
    /// <summary>
    /// Chosen when the player must flee. A reachable power-up wins if following is allowed, and its
    /// path may cross unsafe cells. Otherwise the side toward the nearest safe cell is used. Both
    /// results then go through SetTimeBaseProtection, which may cancel the move.
    /// </summary>
    void SetSafeMovementSidePath()
    {
        if (aiConfigs.canFollowPowerUp)
        {
            int[] powerUpRowColumn = GridGenerator.Instance.GetNearestPowerUpCell(thisMan.myCell);
            if (powerUpRowColumn != null)
            {
                Vector3 powerUpCell = GridGenerator.Instance.GetCellFromRowColumn(powerUpRowColumn[0], powerUpRowColumn[1]);
                MovementSide powerUpMovementSide = GetPowerUpCellMovementPathFromCellWhenInUnsafeCell(powerUpCell);
                if (powerUpMovementSide != MovementSide.NONE)
                {
                    thisMan.lastSide = powerUpMovementSide;
                    SetTimeBaseProtection();
                    return;
                }

            }
        }
        thisMan.lastSide = GetSafeSideMovementSide();
        SetTimeBaseProtection();
    }
    /// <summary>
    /// Called only after lastSide has been chosen, so it can cancel that move. Example: crossing a
    /// cell takes 0.4, the next cell blasts in 0.3 and the current one in 1.0; 0.3 is below both,
    /// so the player stops and waits. If the current cell blasted in 0.2 instead, the player would
    /// keep moving.
    /// </summary>
    void SetTimeBaseProtection()
    {
        if (aiConfigs.canSelfProtect)
        {
            float timeOfPassingOneCell = thisMan.GetTimeOfPassingOneCell();
            float myCellBlastTime = GridGenerator.Instance.GetCellBlastTimeRemaining(thisMan.myCell);
            float nextCellBlastTime = GridGenerator.Instance.GetCellBlastTimeRemaining(thisMan.GetMyNextMovingCell());
            if (nextCellBlastTime < timeOfPassingOneCell && nextCellBlastTime < myCellBlastTime)
            {
                thisMan.lastSide = MovementSide.NONE;
            }
        }
    }
    /// <summary>
    /// Recovery for a player that has no heading while between cell centres. It first tries an
    /// escape side. If that search finds nothing, it heads back to the centre of its own cell so
    /// the next call starts aligned.
    /// </summary>
    void CorrectStuckedProblem()
    {
        thisMan.lastSide = GetSafeSideMovementSide();
        if (thisMan.lastSide == MovementSide.NONE)
        {
            thisMan.lastSide = GetMovementSideBasedOnDirection(thisMan.transform.localPosition, thisMan.myCell);
        }
        // Printed only when thisMan.logData is set.
        Log("Stucked : " + thisMan.lastSide);
    }
    /// <summary>
    /// Picks a random side perpendicular to the current heading whose next cell is safe. The
    /// shuffle makes the pick random among valid options. If no perpendicular side qualifies,
    /// lastSide is left unchanged.
    /// </summary>
    void ChooseAlternateSide()
    {
        List<MovementSide> availableSides = GetAvailableSides();
        Shuffle(availableSides);

        List<MovementSide> alternateSides = GetAlternateSides(thisMan.lastSide);
        for (int i = 0; i < availableSides.Count; i++)
        {
            if (alternateSides.Contains(availableSides[i]) && IsSafeCellExcludeOthersBombCell(thisMan.GetNextMovingCell(availableSides[i])))
            {
                thisMan.lastSide = availableSides[i];
                break;
            }
        }
    }

    /// <summary>
    /// Entry point, called once per decision tick. Branches are tried in order and at most one
    /// runs. The first branch fires when the player has no heading or cannot continue, and is
    /// either near a cell centre or facing an unsafe dead end; there it plans, stops, re-centres or
    /// flees depending on whether any safe neighbour exists. The second branch re-plans at every
    /// cell centre while safe. The third repairs an idle player caught between centres. The last
    /// re-aligns when the player object refuses its side.
    /// </summary>
    public void PerformAction()
    {
        bool canMoveOnSide = CanMoveOnSide(thisMan.lastSide);
        bool isImInCloseToCell = thisMan.IsImInCloseToCell();
        bool isNextCellClosedandNotSafe = IsNextMovingCellIsClosedAndNotSafe(thisMan.lastSide);



        bool isImInSafeCell = thisMan.IsImInSafeCell();

        // Both halves must hold: the current heading has ended, and the player is at a point where
        // a turn is possible or forced.
        if ((thisMan.lastSide == MovementSide.NONE || !canMoveOnSide) && (isImInCloseToCell || isNextCellClosedandNotSafe))
        {
            // Stuck means no neighbouring cell passes the safety test, not that movement is
            // physically blocked.
            bool stucked = IsStuck();
            if (!stucked)
            {
                SetSideWhenNotStucked(IsAllPathClosed());
            }
            else if (thisMan.IsImInSafeCell())
            {
                MoveCloseToSafeCell();
            }
            else
            {
                SetSafeMovementSidePath();
            }
        }
        else if (thisMan.IsImInCloseToCell() && thisMan.IsImInSafeCell())
        {
            // Re-planning at every safe cell centre lets the goal change as soon as power-ups,
            // walls or bombs change, even while the old heading is still open.
            SetPathFindingMovementSide();
        }
        else if (thisMan.lastSide == MovementSide.NONE && !isImInCloseToCell && !IsAllPathClosed())
        {
            CorrectStuckedProblem();
        }
        else if (!thisMan.CanPlayerMoveOnThisSide() && thisMan.lastSide != MovementSide.NONE)
        {
            thisMan.lastSide = GetMovementSideBasedOnDirection(thisMan.transform.localPosition, thisMan.myCell);
        }
    }
    /// <summary>
    /// Heads for the nearest power-up through safe cells and remembers the previous side for
    /// fallback. If no such path exists, it follows a brick when allowed and known, keeps the
    /// previous side while its next cell is still safe, or picks a random safe side, which is NONE
    /// when there is none.
    /// </summary>
    void SetPowerUpCellPath(int[] powerUpRowColumn, int[] dynamicWallRowColumn)
    {
        Vector3 powerUpCell = GridGenerator.Instance.GetCellFromRowColumn(powerUpRowColumn[0], powerUpRowColumn[1]);
        MovementSide previousSide = thisMan.lastSide;
        thisMan.lastSide = GetPowerUpCellMovementPathFromCell(powerUpCell);
        if (thisMan.lastSide == MovementSide.NONE)
        {
            if (aiConfigs.canFollowBricks && dynamicWallRowColumn != null)
            {
                SetDynamicWallPath(dynamicWallRowColumn);
            }
            else if (CanMoveOnSide(previousSide))
            {
                thisMan.lastSide = previousSide;
            }
            else
            {
                thisMan.lastSide = GetRandomMovementSide();
            }
        }
    }
    /// <summary>
    /// Heads for a wall in destroy mode. The early adjacency test compares the target against
    /// ordinary dynamic-wall neighbours of the player's cell. When no path exists, the fallbacks
    /// are a brick, then the first AI target, then random wandering. When the wall counts as
    /// adjacent, the player only re-centres, fleeing if its cell is unsafe.
    /// </summary>
    void SetDestroyModeDynamicWallPath(int[] destroyWallRowColumn, int[] dynamicWallRowColumn)
    {
        Vector3 destroyModeCell = GridGenerator.Instance.GetCellFromRowColumn(destroyWallRowColumn[0], destroyWallRowColumn[1]);
        if (!GetNearestDynamicWallCells(thisMan.myCell).Contains(destroyModeCell))
        {
            thisMan.lastSide = GetDestroyModeDynamicWallMovementPathFromCell(destroyModeCell);
            if (thisMan.lastSide == MovementSide.NONE)
            {
                if (aiConfigs.canFollowBricks && dynamicWallRowColumn != null)
                {
                    SetDynamicWallPath(dynamicWallRowColumn);
                }
                else if (aiConfigs.canFollowTarget && GameManager.Instance.aiTargets.Count > 0)
                {
                    thisMan.lastSide = GetAiTargetsPath(GameManager.Instance.aiTargets[0]);
                }
                else if (UnityEngine.Random.Range(0, 100) < 3 || !CanMoveOnSide(thisMan.lastSide))
                {
                    // The random side is taken only near a cell centre, so the player never turns
                    // halfway between cells.
                    if (thisMan.IsImInCloseToCell())
                        thisMan.lastSide = GetRandomMovementSide();
                }

            }
        }
        else
        {
            if (thisMan.IsImInSafeCell())
            {
                MoveCloseToSafeCell();
            }
        }
    }
    /// <summary>
    /// Walks toward a cell beside the given brick. If that brick is already next to the player, or
    /// no safe path reaches it, the player re-centres on its cell instead, and flees when that cell
    /// is unsafe.
    /// </summary>
    void SetDynamicWallPath(int[] dynamicWallRowColumn)
    {
        Vector3 dynamicWallCell = GridGenerator.Instance.GetCellFromRowColumn(dynamicWallRowColumn[0], dynamicWallRowColumn[1]);
        if (!GetNearestDynamicWallCells(thisMan.myCell).Contains(dynamicWallCell))
        {
            thisMan.lastSide = GetDynamicWallMovementPathFromCell(dynamicWallCell);
            if (thisMan.lastSide == MovementSide.NONE)
            {
                MoveCloseToSafeCell();
            }
        }
        else
        {
            MoveCloseToSafeCell();
        }
    }
    /// <summary>
    /// Goal selection. All three nearest lookups run on every call, even when a switch later
    /// ignores them. In a safe cell the priority is power-up, destroy-mode wall, brick, first AI
    /// target, then occasional random wandering. In an unsafe cell only a power-up is followed;
    /// otherwise a random safe side is taken.
    /// </summary>
    void SetPathFindingMovementSide()
    {
        int[] powerUpRowColumn = GridGenerator.Instance.GetNearestPowerUpCell(thisMan.myCell);
        int[] dynamicWallRowColumn = GridGenerator.Instance.GetNearestDynamicWallRowColumn(thisMan.myCell);
        int[] destroyWallRowColumn = GridGenerator.Instance.GetNearestDestroyModeDynamicWallRowColumn(thisMan.myCell);


        if (thisMan.IsImInSafeCell())
        {
            if (aiConfigs.canFollowPowerUp && powerUpRowColumn != null)
            {
                SetPowerUpCellPath(powerUpRowColumn, dynamicWallRowColumn);
            }
            else if (aiConfigs.canFollowDestroyModeWall && destroyWallRowColumn != null)
            {
                SetDestroyModeDynamicWallPath(destroyWallRowColumn, dynamicWallRowColumn);
            }
            else if (aiConfigs.canFollowBricks && dynamicWallRowColumn != null)
            {
                SetDynamicWallPath(dynamicWallRowColumn);
            }
            else if (aiConfigs.canFollowTarget && GameManager.Instance.aiTargets.Count > 0)
            {
                thisMan.lastSide = GetAiTargetsPath(GameManager.Instance.aiTargets[0]);
            }
            else if (UnityEngine.Random.Range(0, 100) < 3 || !CanMoveOnSide(thisMan.lastSide))
            {
                if (thisMan.IsImInCloseToCell())
                {
                    thisMan.lastSide = GetRandomMovementSide();
                }
            }
        }
        else
        {
            if (aiConfigs.canFollowPowerUp && powerUpRowColumn != null)
            {
                SetPowerUpCellPath(powerUpRowColumn, dynamicWallRowColumn);
            }
            else
            {
                thisMan.lastSide = GetRandomMovementSide();
            }
        }
    }

    /// <summary>
    /// Escape search against a caller-supplied safety map instead of the grid's live flags. It
    /// expands empty, bomb-free cells level by level and stops at the first cell the map marks
    /// safe. The direction is returned only when that cell is at most three moves away: a path tree
    /// of length 4 is the start plus three steps. A farther safe cell gives NONE, and so does none
    /// at all.
    /// </summary>
    MovementSide GetSafeSideMovementSide(bool[,] safeCells)
    {
        Vector3 startCell = thisMan.myCell;
        List<Vector3> cells = new List<Vector3>();
        List<CellTree> cellTree = new List<CellTree>();

        cellTree.Add(new CellTree { cell = startCell, parentCellTree = null }); ;
        cells.Add(startCell);

        //Breadth-First-Search 
        while (true)
        {
            List<CellTree> nextCellTree = new List<CellTree>();
            foreach (CellTree node in cellTree)
            {
                List<Vector3> nextCells = GetNearestEmptyCells(node.cell);
                foreach (Vector3 nextCell in nextCells)
                {
                    // The cells list is the visited set. Contains is a linear scan, so each search
                    // costs roughly the square of the cells reached.
                    if (!cells.Contains(nextCell) && !IsThereBomb(nextCell))
                    {
                        cells.Add(nextCell);
                        CellTree newCell = new CellTree { cell = nextCell, parentCellTree = node };
                        nextCellTree.Add(newCell);
                        if (GridGenerator.Instance.IsSafeCell(safeCells, nextCell))
                        {
                            Vector3 targetCell = GetSecondChild(newCell).cell;
                            // GetTreeLength counts the start node, so an adjacent safe cell has
                            // length 2 and passes.
                            if (GetTreeLength(newCell) < 5)
                                return GetMovementSideBasedOnDirection(thisMan.myCell, targetCell);
                            return MovementSide.NONE;
                        }
                    }
                }
            }
            cellTree = nextCellTree;
            if (nextCellTree.Count == 0) break;
        }
        return MovementSide.NONE;

    }
    /// <summary>
    /// Answers whether the player could still escape if a bomb went off in its own cell. It marks
    /// the player's cell and each flame arm unsafe in a fresh safety map, then asks
    /// GetSafeSideMovementSide for a safe cell within three moves.
    /// </summary>
    bool HasMovingPathAvailable()
    {
        Vector3 bombCell = thisMan.myCell;
        bool[,] safeCells = GridGenerator.Instance.GetNewSafeCellArray();
        GridGenerator.Instance.UpdateSafeCell(safeCells, bombCell, false);
        for (int i = 0; i < movementSides.Count; i++)
        {
            RemoveSafeCellOnThisPath(safeCells, bombCell, movementSides[i]);
        }
        return GetSafeSideMovementSide(safeCells) != MovementSide.NONE;
    }

    /// <summary>
    /// Marks the cells one flame arm reaches as unsafe. j runs from 1 to flame_Size - 1, so a flame
    /// size of 3 marks the cells 1 and 2 away. The arm stops at the first non-empty cell, the way a
    /// wall blocks a blast.
    /// </summary>
    void RemoveSafeCellOnThisPath(bool[,] safeCells, Vector3 bombCell, MovementSide side)
    {
        int flameSize = thisMan.flame_Size;
        Vector3 direction = thisMan.GetDirectionBasedOnMovementSide(side);
        for (int j = 1; j < flameSize; j++)
        {
            Vector3 affectedCell = thisMan.GetNextMovingCell(direction, bombCell, j);
            if (GridGenerator.Instance.IsEmptyCell(affectedCell))
            {
                GridGenerator.Instance.UpdateSafeCell(safeCells, affectedCell, false);
            }
            else
            {
                break;
            }
        }
    }
    void Log(string log)
    {
        if (thisMan.logData)
        {
            Debug.Log(log);
        }
    }
    /// <summary>
    /// Reports whether safe, empty cells extend at least four moves from the player. It returns
    /// true on the first path node whose tree length exceeds 4. It returns false once the reachable
    /// safe area is exhausted.
    /// </summary>
    bool IsThereMovingPath()
    {
        Vector3 startCell = thisMan.myCell;
        List<Vector3> cells = new List<Vector3>();
        List<CellTree> cellTree = new List<CellTree>();

        cellTree.Add(new CellTree { cell = startCell, parentCellTree = null }); ;
        cells.Add(startCell);

        //Breadth-First-Search 
        while (true)
        {
            List<CellTree> nextCellTree = new List<CellTree>();
            foreach (CellTree node in cellTree)
            {
                List<Vector3> nextCells = GetNearestEmptyCells(node.cell);

                foreach (Vector3 nextCell in nextCells)
                {
                    if (!cells.Contains(nextCell) && GridGenerator.Instance.IsSafeCell(nextCell))
                    {
                        cells.Add(nextCell);
                        CellTree newCell = new CellTree { cell = nextCell, parentCellTree = node };
                        nextCellTree.Add(newCell);
                        if (GetTreeLength(newCell) > 4)
                        {
                            Debug.Log("Yes There Is Path Available");
                            return true;
                        }

                    }
                }
            }
            cellTree = nextCellTree;
            if (nextCellTree.Count == 0) break;
        }
        return false;
    }
    /// <summary>
    /// Counts the nodes from this node up to the root, root included. The root is 1, its neighbours
    /// are 2, and so on, so the number of moves is the length minus one.
    /// </summary>
    int GetTreeLength(CellTree tree)
    {
        return tree.parentCellTree == null ? 1 : 1 + GetTreeLength(tree.parentCellTree);
    }
    /// <summary>
    /// True only for a player standing safely in a straight corridor: exactly two empty neighbours
    /// on opposite sides, no other safe side, and both directions ending in a dead end.
    /// GetNearestEmptyCellSides keeps the order DOWN, LEFT, RIGTH, UP, so the opposite pair is
    /// either DOWN/UP or LEFT/RIGTH.
    /// </summary>
    bool IsAllPathClosed()
    {
        Vector3 thisCell = thisMan.myCell;
        List<MovementSide> sides = GetNearestEmptyCellSides(thisCell);
        if (sides.Count == 2 && thisMan.IsImInSafeCell() && sides[0] == thisMan.GetReverseSide(sides[1]))
        {
            MovementSide first = sides[0];
            MovementSide second = sides[1];


            List<MovementSide> safeSides = GetNearestSafeCellsSides(thisCell);
            safeSides.Remove(first);
            safeSides.Remove(second);
            // Removing the two corridor sides must leave nothing. A safe side outside the corridor
            // means a way out exists.
            if (safeSides.Count == 0 && IsThisDirectionIsClosed(thisCell, first) && IsThisDirectionIsClosed(thisCell, second))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Walks recursively along one side. It returns true if the walk reaches an unsafe or blocked
    /// cell, or a safe cell with no onward safe exit. It returns false as soon as a safe cell
    /// offers any exit other than straight ahead. Example: three safe cells in a row ending at a
    /// wall gives true. A side branch at the second cell gives false.
    /// </summary>
    bool IsThisDirectionIsClosed(Vector3 currentCell, MovementSide side)
    {
        Vector3 nextCell = thisMan.GetNextMovingCell(side, currentCell);
        if (IsSafeCellExcludeOthersBombCell(nextCell))
        {
            List<MovementSide> safeMovementSide = GetNearestSafeCellsSides(nextCell);
            safeMovementSide.Remove(thisMan.GetReverseSide(side));
            // The way back is removed first, so one remaining safe side that equals the travel
            // direction means the corridor simply continues straight.
            if (safeMovementSide.Count == 1 && safeMovementSide.Contains(side))
            {
                return IsThisDirectionIsClosed(nextCell, side);
            }
            else if (safeMovementSide.Count == 0)
            {
                return true;
            }
            else if (safeMovementSide.Count > 0)
            {
                return false;
            }

        }
        return true;

    }
    /// <summary>
    /// True when the next cell on a side is an unsafe empty cell with no bomb-free empty neighbour
    /// beyond it, apart from the way back. A safe next cell gives false, and so does a wall,
    /// because a wall only blocks movement and is not a danger.
    /// </summary>
    bool IsNextMovingCellIsClosedAndNotSafe(MovementSide side)
    {
        Vector3 nextCell = thisMan.GetNextMovingCell(side);
        List<MovementSide> movementSide = new List<MovementSide>() { MovementSide.DOWN, MovementSide.LEFT, MovementSide.RIGTH, MovementSide.UP };
        movementSide.Remove(thisMan.GetReverseSide(side));
        if (IsSafeCellExcludeOthersBombCell(nextCell) || GridGenerator.Instance.IsDynamicWallCell(nextCell) || GridGenerator.Instance.IsStaticCell(nextCell))
        {
            return false;
        }
        else
        {
            for (int i = 0; i < movementSide.Count; i++)
            {
                Vector3 beyondCell = thisMan.GetNextMovingCell(movementSide[i], nextCell);
                if (GridGenerator.Instance.IsEmptyCell(beyondCell) && !GridGenerator.Instance.IsBombCell(beyondCell))
                {
                    return false;
                }
            }
        }
        return true;
    }
    /// <summary>
    /// Returns the neighbouring cells that GridGenerator reports empty, in movementSides order. The
    /// Vector3-based searches use it to expand nodes.
    /// </summary>
    List<Vector3> GetNearestEmptyCells(Vector3 cell)
    {
        List<Vector3> Cells = new List<Vector3>();
        for (int i = 0; i < movementSides.Count; i++)
        {
            if (GridGenerator.Instance.IsEmptyCell(thisMan.GetNextMovingCell(movementSides[i], cell)))
            {
                Cells.Add(thisMan.GetNextMovingCell(movementSides[i], cell));
            }
        }
        return Cells;
    }

    /// <summary>
    /// Vector3 overload. Unlike the row/column overload, it replaces each list entry with a fresh
    /// row/column array, or with null when the neighbour is not empty.
    /// </summary>
    void UpdateNearestCells(List<int[]> emptyCells, Vector3 cell)
    {
        for (int i = 0; i < movementSides.Count; i++)
        {
            //Calculate RowColumn For EachMoving Side
            int[] rowColumn = GridGenerator.Instance.GetRowColumn(thisMan.GetNextMovingCell(movementSides[i], cell));

            if (GridGenerator.Instance.cellInfos[rowColumn[0], rowColumn[1]].IsEmptyCell)
            {
                emptyCells[i] = rowColumn;
            }
            else
            {
                emptyCells[i] = null;
            }
        }
    }
    /// <summary>
    /// Writes each neighbour's row and column into the existing emptyCells pairs, or -1, -1 when it
    /// is not empty. cellInfos is indexed with no bounds check, so every neighbour of rowColumn
    /// must lie inside that array.
    /// </summary>
    void UpdateNearestCells(List<int[]> emptyCells, int[] rowColumn)
    {
        for (int i = 0; i < movementSides.Count; i++)
        {
            ///Ok Here I Will Calculate The RowColumn For Each MovementSides 
            if (GridGenerator.Instance.cellInfos[rowColumn[0] + movementSideRowColumns[i][0], rowColumn[1] + movementSideRowColumns[i][1]].IsEmptyCell)
            {
                emptyCells[i][0] = rowColumn[0] + movementSideRowColumns[i][0];
                emptyCells[i][1] = rowColumn[1] + movementSideRowColumns[i][1];
            }
            else
            {
                emptyCells[i][0] = -1;
                emptyCells[i][1] = -1;
            }
        }
    }

    /// <summary>
    /// Returns the neighbours that are dynamic walls. The adjacency tests before each search use
    /// this list to decide whether the target wall is already next to the player.
    /// </summary>
    List<Vector3> GetNearestDynamicWallCells(Vector3 cell)
    {
        List<Vector3> dynamicCells = new List<Vector3>();
        for (int i = 0; i < movementSides.Count; i++)
        {
            if (GridGenerator.Instance.IsDynamicWallCell(thisMan.GetNextMovingCell(movementSides[i], cell)))
            {
                dynamicCells.Add(thisMan.GetNextMovingCell(movementSides[i], cell));
            }
        }
        return dynamicCells;
    }
    /// <summary>
    /// Row/column form of the dynamic-wall neighbour scan. It reads cellInfos directly, using the
    /// same offsets as the searches.
    /// </summary>
    List<Vector3> GetNearestDynamicWallCells(int[] rowColumn)
    {
        List<Vector3> dynamicCells = new List<Vector3>();
        for (int i = 0; i < movementSides.Count; i++)
        {
            if (GridGenerator.Instance.cellInfos[rowColumn[0] + movementSideRowColumns[i][0], rowColumn[1] + movementSideRowColumns[i][1]].IsDynamicWall)
            {
                dynamicCells.Add(GridGenerator.Instance.GetCellFromRowColumn(rowColumn[0] + movementSideRowColumns[i][0], rowColumn[1] + movementSideRowColumns[i][1]));
            }
        }
        return dynamicCells;
    }
    /// <summary>
    /// Same neighbour scan as above, but it keeps only walls flagged IsDynamicWallInDestroyMode.
    /// </summary>
    List<Vector3> GetNearestDestroyModeDynamicWallCells(int[] rowColumn)
    {
        List<Vector3> dynamicCells = new List<Vector3>();
        for (int i = 0; i < movementSides.Count; i++)
        {
            if (GridGenerator.Instance.cellInfos[rowColumn[0] + movementSideRowColumns[i][0], rowColumn[1] + movementSideRowColumns[i][1]].IsDynamicWallInDestroyMode)
            {
                dynamicCells.Add(GridGenerator.Instance.GetCellFromRowColumn(rowColumn[0] + movementSideRowColumns[i][0], rowColumn[1] + movementSideRowColumns[i][1]));
            }
        }
        return dynamicCells;
    }
    /// <summary>
    /// Offset lookup for callers outside this class. Example: side index 0 from {5, 5} gives {4,
    /// 5}, because the first offset is -1, 0.
    /// </summary>
    public int[] GetNextMovingCellRowColumn(int sideIndex, int[] rowColumn)
    {
        return new int[] { rowColumn[0] + movementSideRowColumns[sideIndex][0], rowColumn[1] + movementSideRowColumns[sideIndex][1] };
    }


    /// <summary>
    /// Searches for a path to a cell beside the target brick. If the brick is already adjacent, the
    /// side points straight into it. Otherwise cells are marked used when first seen, whether or
    /// not they are safe, so unsafe cells are never expanded or retried. The search stops at the
    /// first safe cell that has the target as a wall neighbour and returns the first step toward
    /// it.
    /// </summary>
    MovementSide GetDynamicWallMovementPathFromCell(Vector3 targetCell)
    {
        ClearUsedCells();
        int[] startRowColumn = GridGenerator.Instance.GetRowColumn(thisMan.myCell);
        List<CellTree1> cellTree = new List<CellTree1>();
        cellTree.Add(new CellTree1 { rowColumn = startRowColumn, parentCellTree = null }); ;
        List<Vector3> dynamicCells = GetNearestDynamicWallCells(startRowColumn);
        if (dynamicCells.Contains(targetCell))
        {
            return GetMovementSideBasedOnDirection(thisMan.myCell, targetCell);
        }
        else
        {
            isCellsUsed[startRowColumn[0], startRowColumn[1]] = true;
            //Breadth-First-Search 
            while (true)
            {
                List<CellTree1> nextCellTree = new List<CellTree1>();
                foreach (CellTree1 tree in cellTree)
                {
                    UpdateNearestCells(emptyCells, tree.rowColumn);
                    for (int i = 0; i < movementSides.Count; i++)
                    {
                        // Candidate cells must be empty, unvisited and free of others' bombs. A
                        // bomb in the player's own cell does not block, because IsThereBomb
                        // excludes that cell.
                        if (emptyCells[i][0] != -1 && emptyCells[i][1] != -1 && !isCellsUsed[emptyCells[i][0], emptyCells[i][1]] &&!IsThereBomb(emptyCells[i][0], emptyCells[i][1]) )
                        {
                            isCellsUsed[emptyCells[i][0], emptyCells[i][1]] = true;
                            if (IsSafeCellExcludeOthersBombCell(emptyCells[i][0], emptyCells[i][1]))
                            {
                                CellTree1 newCell = new CellTree1 { rowColumn = new int[] { emptyCells[i][0], emptyCells[i][1] }, parentCellTree = tree };
                                nextCellTree.Add(newCell);

                                List<Vector3> wallNeighbours = GetNearestDynamicWallCells(emptyCells[i]);
                                if (wallNeighbours.Contains(targetCell))
                                {

                                    Vector3 firstStepCell = GridGenerator.Instance.GetCellFromRowColumn(GetSecondChild(newCell).rowColumn);
                                    return GetMovementSideBasedOnDirection(thisMan.myCell, firstStepCell);

                                }
                            }
                        }
                    }
                }
                cellTree = nextCellTree;
                if (nextCellTree.Count == 0) break;
            }
        }

        return MovementSide.NONE;

    }
    /// <summary>
    /// Same search as GetDynamicWallMovementPathFromCell, but the goal test inside the loop looks
    /// for the target among destroy-mode wall neighbours. The adjacency test before the loop still
    /// uses ordinary dynamic walls.
    /// </summary>
    MovementSide GetDestroyModeDynamicWallMovementPathFromCell(Vector3 targetCell)
    {
        ClearUsedCells();
        int[] startRowColumn = GridGenerator.Instance.GetRowColumn(thisMan.myCell);
        List<CellTree1> cellTree = new List<CellTree1>();
        cellTree.Add(new CellTree1 { rowColumn = startRowColumn, parentCellTree = null }); ;
        List<Vector3> dynamicCells = GetNearestDynamicWallCells(startRowColumn);
        if (dynamicCells.Contains(targetCell))
        {
            return GetMovementSideBasedOnDirection(thisMan.myCell, targetCell);
        }
        else
        {
            isCellsUsed[startRowColumn[0], startRowColumn[1]] = true;
            //Breadth-First-Search 
            while (true)
            {
                List<CellTree1> nextCellTree = new List<CellTree1>();
                foreach (CellTree1 tree in cellTree)
                {
                    UpdateNearestCells(emptyCells, tree.rowColumn);
                    for (int i = 0; i < movementSides.Count; i++)
                    {
                        if (emptyCells[i][0] != -1 && emptyCells[i][1] != -1 && !isCellsUsed[emptyCells[i][0], emptyCells[i][1]] && !IsThereBomb(emptyCells[i][0], emptyCells[i][1]))
                        {
                            isCellsUsed[emptyCells[i][0], emptyCells[i][1]] = true;
                            if (IsSafeCellExcludeOthersBombCell(emptyCells[i][0], emptyCells[i][1]))
                            {
                                CellTree1 newCell = new CellTree1 { rowColumn = new int[] { emptyCells[i][0], emptyCells[i][1] }, parentCellTree = tree };
                                nextCellTree.Add(newCell);

                                List<Vector3> wallNeighbours = GetNearestDestroyModeDynamicWallCells(emptyCells[i]);
                                if (wallNeighbours.Contains(targetCell))
                                {

                                    Vector3 firstStepCell = GridGenerator.Instance.GetCellFromRowColumn(GetSecondChild(newCell).rowColumn);
                                    return GetMovementSideBasedOnDirection(thisMan.myCell, firstStepCell);

                                }
                            }
                        }
                    }
                }
                cellTree = nextCellTree;
                if (nextCellTree.Count == 0) break;
            }
        }

        return MovementSide.NONE;

    }


    /// <summary>
    /// Chases the given player. It returns NONE when both share a cell. Otherwise it searches safe
    /// cells until it reaches the target's row and column, so a target standing in an unsafe cell
    /// is never reached. If the search runs dry, it may re-roll thisMan.lastSide as a side effect,
    /// then returns that side only while its next cell is safe.
    /// </summary>
    MovementSide GetAiTargetsPath(BomberManPhoton target)
    {
        Vector3 targetCell = target.myCell;
        ClearUsedCells();

        int[] startRowColumn = GridGenerator.Instance.GetRowColumn(thisMan.myCell);
        List<CellTree1> cellTree = new List<CellTree1>();
        cellTree.Add(new CellTree1 { rowColumn = startRowColumn, parentCellTree = null }); ;

        isCellsUsed[startRowColumn[0], startRowColumn[1]] = true;
        if (target.myCell == thisMan.myCell)
        {
            return MovementSide.NONE;
        }
        //Breadth-First-Search 
        while (true)
        {
            List<CellTree1> nextCellTree = new List<CellTree1>();
            for (int j = 0; j < cellTree.Count; j++)
            {
                UpdateNearestCells(emptyCells, cellTree[j].rowColumn);
                for (int i = 0; i < movementSides.Count; i++)
                {
                    if (emptyCells[i][0] != -1 && emptyCells[i][1] != -1 && !isCellsUsed[emptyCells[i][0], emptyCells[i][1]] && !IsThereBomb(emptyCells[i][0], emptyCells[i][1]))
                    {
                        isCellsUsed[emptyCells[i][0], emptyCells[i][1]] = true;
                        if (IsSafeCellExcludeOthersBombCell(emptyCells[i][0], emptyCells[i][1]))
                        {
                            CellTree1 newCell = new CellTree1 { rowColumn = new int[] { emptyCells[i][0], emptyCells[i][1] }, parentCellTree = cellTree[j] };
                            nextCellTree.Add(newCell);
                            if (target.myRowColumn[0] == emptyCells[i][0] && target.myRowColumn[1] == emptyCells[i][1])
                            {
                                Vector3 firstStepCell = GridGenerator.Instance.GetCellFromRowColumn(GetSecondChild(newCell).rowColumn);
                                return GetMovementSideBasedOnDirection(thisMan.myCell, firstStepCell);

                            }
                        }
                    }
                }
            }
            cellTree = nextCellTree;
            if (nextCellTree.Count == 0)
            {
                if (UnityEngine.Random.Range(0, 100) < 3 || !CanMoveOnSide(thisMan.lastSide))
                {
                    thisMan.lastSide = GetRandomMovementSide();
                }
                if (IsSafeCellExcludeOthersBombCell(thisMan.GetNextMovingCell(thisMan.lastSide)))
                {
                    return thisMan.lastSide;
                }
                break;
            }
        }
        return MovementSide.NONE;

    }
    /// <summary>
    /// Walks through safe, bomb-free cells and stops at the first power-up cell reached, which is
    /// the one fewest moves away. It returns the first step toward that cell.
    /// </summary>
    MovementSide GetPowerUpCellMovementPathFromCell(Vector3 targetCell)
    {
        ClearUsedCells();

        int[] startRowColumn = GridGenerator.Instance.GetRowColumn(thisMan.myCell);
        List<CellTree1> cellTree = new List<CellTree1>();
        cellTree.Add(new CellTree1 { rowColumn = startRowColumn, parentCellTree = null }); ;

        isCellsUsed[startRowColumn[0], startRowColumn[1]] = true;

        //Breadth-First-Search 
        while (true)
        {
            List<CellTree1> nextCellTree = new List<CellTree1>();
            foreach (CellTree1 tree in cellTree)
            {
                UpdateNearestCells(emptyCells, tree.rowColumn);
                for (int i = 0; i < movementSides.Count; i++)
                {
                    if (emptyCells[i][0] != -1 && !isCellsUsed[emptyCells[i][0], emptyCells[i][1]] && !IsThereBomb(emptyCells[i][0], emptyCells[i][1]))
                    {
                        isCellsUsed[emptyCells[i][0], emptyCells[i][1]] = true;
                        if (IsSafeCellExcludeOthersBombCell(emptyCells[i][0], emptyCells[i][1]))
                        {
                            CellTree1 newCell = new CellTree1 { rowColumn = new int[] { emptyCells[i][0], emptyCells[i][1] }, parentCellTree = tree };
                            nextCellTree.Add(newCell);
                            if (GridGenerator.Instance.cellInfos[emptyCells[i][0], emptyCells[i][1]].IsPowerUpCell)
                            {
                                Vector3 firstStepCell = GridGenerator.Instance.GetCellFromRowColumn(GetSecondChild(newCell).rowColumn);
                                return GetMovementSideBasedOnDirection(thisMan.myCell, firstStepCell);

                            }
                        }
                    }
                }
            }
            cellTree = nextCellTree;
            if (nextCellTree.Count == 0) break;
        }
        return MovementSide.NONE;
    }
    /// <summary>
    /// Escape-time variant of the power-up search. It expands every empty cell without a bomb,
    /// whether or not the cell is safe, so the chosen path may run through a blast zone toward the
    /// power-up.
    /// </summary>
    MovementSide GetPowerUpCellMovementPathFromCellWhenInUnsafeCell(Vector3 targetCell)
    {
        ClearUsedCells();

        int[] startRowColumn = GridGenerator.Instance.GetRowColumn(thisMan.myCell);
        List<CellTree1> cellTree = new List<CellTree1>();
        cellTree.Add(new CellTree1 { rowColumn = startRowColumn, parentCellTree = null }); ;

        isCellsUsed[startRowColumn[0], startRowColumn[1]] = true;

        //Breadth-First-Search 
        while (true)
        {
            List<CellTree1> nextCellTree = new List<CellTree1>();
            foreach (CellTree1 tree in cellTree)
            {
                UpdateNearestCells(emptyCells, tree.rowColumn);
                for (int i = 0; i < movementSides.Count; i++)
                {
                    if (emptyCells[i][0] != -1 && emptyCells[i][1] != -1 && !isCellsUsed[emptyCells[i][0], emptyCells[i][1]] && !IsThereBomb(emptyCells[i][0], emptyCells[i][1]))
                    {
                        isCellsUsed[emptyCells[i][0], emptyCells[i][1]] = true;
                        if (GridGenerator.Instance.cellInfos[emptyCells[i][0], emptyCells[i][1]].IsEmptyCell)
                        {
                            CellTree1 newCell = new CellTree1 { rowColumn = new int[] { emptyCells[i][0], emptyCells[i][1] }, parentCellTree = tree };
                            nextCellTree.Add(newCell);
                            if (GridGenerator.Instance.cellInfos[emptyCells[i][0], emptyCells[i][1]].IsPowerUpCell)
                            {
                                Vector3 firstStepCell = GridGenerator.Instance.GetCellFromRowColumn(GetSecondChild(newCell).rowColumn);
                                return GetMovementSideBasedOnDirection(thisMan.myCell, firstStepCell);

                            }
                        }
                    }
                }
            }
            cellTree = nextCellTree;
            if (nextCellTree.Count == 0) break;
        }
        return MovementSide.NONE;
    }
    /// <summary>
    /// Main escape search. Unsafe cells are expanded; safe cells are goals and are not expanded.
    /// Without dumb mistakes it returns the first step toward the nearest safe cell. With dumb
    /// mistakes it collects the first step of every safe cell found, nearest first, and picks one
    /// after the search ends. The same step can appear more than once when several goals share it.
    /// </summary>
    MovementSide GetSafeSideMovementSide()
    {
        Vector3 startCell = thisMan.myCell;
        List<Vector3> cells = new List<Vector3>();
        List<CellTree> cellTree = new List<CellTree>();

        cellTree.Add(new CellTree { cell = startCell, parentCellTree = null }); ;
        cells.Add(startCell);

        int dumbMistakeCount = 0;
        List<Vector3> secondCells = new List<Vector3>();

        //Breadth-First-Search 
        while (true)
        {
            List<CellTree> nextCellTree = new List<CellTree>();
            foreach (CellTree node in cellTree)
            {
                List<Vector3> nextCells = GetNearestEmptyCells(node.cell);
                foreach (Vector3 nextCell in nextCells)
                {
                    if (!cells.Contains(nextCell) && !IsThereBomb(nextCell))
                    {
                        cells.Add(nextCell);
                        CellTree newCell = new CellTree { cell = nextCell, parentCellTree = node };
                        int[] rowColumn = GridGenerator.Instance.GetRowColumn(nextCell);

                        if (IsSafeCellExcludeOthersBombCell(rowColumn[0], rowColumn[1]))
                        {
                            Vector3 targetCell = GetSecondChild(newCell).cell;
                            if (!aiConfigs.canMakeDumbMistakes)
                            {
                                return GetMovementSideBasedOnDirection(thisMan.myCell, targetCell);
                            }
                            secondCells.Add(targetCell);
                            dumbMistakeCount++;
                        }
                        else
                        {
                            nextCellTree.Add(newCell);
                        }
                    }
                }
            }
            cellTree = nextCellTree;
            if (nextCellTree.Count == 0)
            {
                if (secondCells.Count > 0)
                {
                    // Mathf.Lerp clamps its factor to 0..1, so the index stays in range. Example:
                    // 5 collected steps and a setting of 50 give Lerp(0, 4, 0.5) = 2. A setting of
                    // 0 picks the nearest goal's step, and 100 picks the last one found.
                    int index = (int)Mathf.Lerp(0, secondCells.Count - 1, aiConfigs.dumbMistakesPercentages / 100f);
                    return GetMovementSideBasedOnDirection(thisMan.myCell, secondCells[index]);
                }
                return MovementSide.NONE;
            }
        }

    }
    /// <summary>
    /// Counts a bomb only outside the player's own cell, so a bomb just dropped underneath does not
    /// block the player's search from its start.
    /// </summary>
    bool IsThereBomb(Vector3 cell)
    {
        return GridGenerator.Instance.IsBombCell(cell) && thisMan.myCell != cell;

    }
    bool IsThereBomb(int i, int j)
    {
        return GridGenerator.Instance.cellInfos[i, j].IsBombCell && thisMan.myCell != GridGenerator.Instance.GetCellFromRowColumn(i, j);

    }
    /// <summary>
    /// Builds a string of the path from this node up to the root. Each cell is prefixed with " S :
    /// ".
    /// </summary>
    string PrintTreeCells(CellTree tree)
    {
        return tree.parentCellTree == null ? " S : " + tree.cell : " S : " + tree.cell + PrintTreeCells(tree.parentCellTree);
    }
    /// <summary>
    /// Turns two positions into one of four sides, using the larger axis of their difference.
    /// Example: from (0,0) to (1,0.5) the normalized x is about 0.89 and y about 0.45, so the
    /// result is RIGTH. Equal axes fall to the vertical branch. Identical positions give a zero
    /// vector and return DOWN.
    /// </summary>
    MovementSide GetMovementSideBasedOnDirection(Vector3 from, Vector3 to)
    {

        Vector3 direction = (to - from).normalized;
        Vector3 absDirection = direction;
        absDirection.x = Mathf.Abs(absDirection.x);
        absDirection.y = Mathf.Abs(absDirection.y);
        if (absDirection.x > absDirection.y)
        {
            if (direction.x > 0)
            {
                return MovementSide.RIGTH;
            }
            else
            {
                return MovementSide.LEFT;
            }
        }
        else
        {
            if (direction.y > 0)
            {
                return MovementSide.UP;
            }
            else
            {
                return MovementSide.DOWN;
            }
        }

    }

    /// <summary>
    /// Walks up to the node whose parent is the root, that is, the first step of the path. For the
    /// path A, B, C, D with A as root, calling it on D returns B. The node passed must not be the
    /// root itself, because the root's parent is null.
    /// </summary>
    CellTree GetSecondChild(CellTree tree)
    {
        if (tree.parentCellTree.parentCellTree == null)
        {
            return tree;
        }
        else
        {
            return GetSecondChild(tree.parentCellTree);
        }
    }
    CellTree1 GetSecondChild(CellTree1 tree)
    {
        if (tree.parentCellTree.parentCellTree == null)
        {
            return tree;
        }
        else
        {
            return GetSecondChild(tree.parentCellTree);
        }
    }

    /// <summary>
    /// Returns the neighbouring cells that pass IsSafeCellExcludeOthersBombCell, in movementSides
    /// order.
    /// </summary>
    List<Vector3> GetNearestSafeCells(Vector3 cell)
    {
        List<Vector3> Cells = new List<Vector3>();
        for (int i = 0; i < movementSides.Count; i++)
        {
            if (IsSafeCellExcludeOthersBombCell(thisMan.GetNextMovingCell(movementSides[i], cell)))
            {
                Cells.Add(thisMan.GetNextMovingCell(movementSides[i], cell));
            }
        }
        return Cells;
    }
    /// <summary>
    /// Starts with all four sides and removes each one whose neighbour is unsafe. The result keeps
    /// the order DOWN, LEFT, RIGTH, UP, which IsAllPathClosed relies on.
    /// </summary>
    List<MovementSide> GetNearestSafeCellsSides(Vector3 cell)
    {
        List<MovementSide> side = new List<MovementSide>() { MovementSide.DOWN, MovementSide.LEFT, MovementSide.RIGTH, MovementSide.UP };

        for (int i = 0; i < movementSides.Count; i++)
        {
            if (!IsSafeCellExcludeOthersBombCell(thisMan.GetNextMovingCell(movementSides[i], cell)))
            {
                side.Remove(movementSides[i]);
            }
        }
        return side;
    }
    /// <summary>
    /// Same removal pattern as GetNearestSafeCellsSides, but it keeps sides whose neighbour is
    /// merely empty, whether or not that cell is safe.
    /// </summary>
    List<MovementSide> GetNearestEmptyCellSides(Vector3 cell)
    {
        List<MovementSide> side = new List<MovementSide>() { MovementSide.DOWN, MovementSide.LEFT, MovementSide.RIGTH, MovementSide.UP };


        for (int i = 0; i < movementSides.Count; i++)
        {
            
            if (!GridGenerator.Instance.IsEmptyCell(thisMan.GetNextMovingCell(movementSides[i], cell)))
            {
                side.Remove(movementSides[i]);
            }
        }
        return side;
    }
    /// <summary>
    /// True when none of the four neighbours passes the safety test. A player surrounded by open
    /// but dangerous cells still counts as stuck.
    /// </summary>
    bool IsStuck()
    {
        for (int i = 0; i < movementSides.Count; i++)
        {
            if (CanMoveOnSide(movementSides[i]))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// True when the next cell on the side is empty and has at least one further empty neighbour
    /// besides the way back.
    /// </summary>
    bool HasEmptyCellOnSide(MovementSide side)
    {

        Vector3 nextCell = thisMan.GetNextMovingCell(side);
        if (GridGenerator.Instance.IsEmptyCell(nextCell))
        {
            List<MovementSide> movementSide = new List<MovementSide>() { MovementSide.DOWN, MovementSide.LEFT, MovementSide.RIGTH, MovementSide.UP };
            movementSide.Remove(thisMan.GetReverseSide(side));
            for (int i = 0; i < movementSide.Count; i++)
            {
                if (GridGenerator.Instance.IsEmptyCell(thisMan.GetNextMovingCell(movementSide[i], nextCell)))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// In-place Fisher–Yates shuffle using rng. Each position from the end swaps with a random
    /// index at or below it. Lists with fewer than two items stay unchanged.
    /// </summary>
    public void Shuffle<T>(IList<T> list)
    {
        int n = list.Count;
        while (n > 1)
        {

            n--;
            int k = rng.Next(n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }
    /// <summary>
    /// Picks uniformly among sides whose next cell is safe, and returns NONE when no side
    /// qualifies.
    /// </summary>
    MovementSide GetRandomMovementSide()
    {
        List<MovementSide> availableSides = GetAvailableSides();
        if (availableSides.Count > 0)
        {
            return availableSides[UnityEngine.Random.Range(0, availableSides.Count)];
        }
        return MovementSide.NONE;
    }
    /// <summary>
    /// Returns the pair of sides perpendicular to the given one. NONE, UP and DOWN all give the
    /// horizontal pair RIGTH, LEFT.
    /// </summary>
    List<MovementSide> GetAlternateSides(MovementSide side)
    {
        List<MovementSide> availableSides = new List<MovementSide>();
        if (side == MovementSide.RIGTH || side == MovementSide.LEFT)
        {
            availableSides.Add(MovementSide.UP);
            availableSides.Add(MovementSide.DOWN);

        }
        else
        {
            availableSides.Add(MovementSide.RIGTH);
            availableSides.Add(MovementSide.LEFT);
        }
        return availableSides;

    }
    /// <summary>
    /// The loop bound 4 matches the four entries of movementSides. A side is kept only when its
    /// next cell passes the safety test.
    /// </summary>
    List<MovementSide> GetAvailableSides()
    {
        List<MovementSide> availableSides = new List<MovementSide>();
        for (int i = 0; i < 4; i++)
        {
            if (CanMoveOnSide(movementSides[i]))
            {
                availableSides.Add(movementSides[i]);
            }
        }
        return availableSides;

    }

    /// <summary>
    /// Like GetAvailableSides, but a side only needs an empty next cell; safety is not checked.
    /// </summary>
    List<MovementSide> GetAvailableEmptySidesSides()
    {
        List<MovementSide> availableSides = new List<MovementSide>();
        for (int i = 0; i < 4; i++)
        {
            if (IsThereEmptyCellOnThisSide(movementSides[i]))
            {
                availableSides.Add(movementSides[i]);
            }
        }
        return availableSides;

    }
    /// <summary>
    /// Whether the next cell on the side, measured from the player's current position, passes the
    /// safety test.
    /// </summary>
    bool CanMoveOnSide(MovementSide side)
    {
        if (IsSafeCellExcludeOthersBombCell(thisMan.GetNextMovingCell(side)))
        {
            return true;
        }
        return false;
    }

    bool IsThereEmptyCellOnThisSide(MovementSide side)
    {
        if (GridGenerator.Instance.IsEmptyCell(thisMan.GetNextMovingCell(side)))
        {
            return true;
        }
        return false;

    }


    /// <summary>
    /// Two safety rules. When isSmart is off, a cell is safe if this AI can enter it, it holds no
    /// bomb, and IsAffectedByPlayer is false for it. When isSmart is on, the grid's precomputed
    /// IsSafeCell flag is used as is.
    /// </summary>
    bool IsSafeCellExcludeOthersBombCell(int i, int j)
    {
        if (!aiConfigs.isSmart)
        {
            if (IsEmptyCellForThisAI(new int[] { i, j }))
            {
                // EmptyCell
                if (!GridGenerator.Instance.IsBombCell(i, j) && !GridGenerator.Instance.IsAffectedByPlayer(i, j))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }
        return GridGenerator.Instance.cellInfos[i, j].IsSafeCell;
    }

    /// <summary>
    /// Vector3 form of the same rule. It converts the cell to a row and column first.
    /// </summary>
    bool IsSafeCellExcludeOthersBombCell(Vector3 cell)
    {

        int[] rowColumn = GridGenerator.Instance.GetRowColumn(cell);
        if (!aiConfigs.isSmart)
        {
            if (IsEmptyCellForThisAI(rowColumn))
            {
                // EmptyCell
                if (!GridGenerator.Instance.IsBombCell(cell) &&
                 !GridGenerator.Instance.IsAffectedByPlayer(rowColumn[0], rowColumn[1]))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }
        return GridGenerator.Instance.cellInfos[rowColumn[0], rowColumn[1]].IsSafeCell;

    }

    /// <summary>
    /// Cells this AI may enter. With canMoveWallThrough set, dynamic walls count as passable as
    /// well as empty cells.
    /// </summary>
    bool IsEmptyCellForThisAI(int[] rowColumn)
    {
        if (!thisMan.canMoveWallThrough)
        {
            return GridGenerator.Instance.cellInfos[rowColumn[0], rowColumn[1]].IsEmptyCell;
        }

        return GridGenerator.Instance.cellInfos[rowColumn[0], rowColumn[1]].IsEmptyCell || GridGenerator.Instance.cellInfos[rowColumn[0], rowColumn[1]].IsDynamicWall;
    }
}
