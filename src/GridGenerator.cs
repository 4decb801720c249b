/*
 * Builds and keeps the arena every match is played on. Cells are 8 units; the arrays are
 * [gridRows + 2, gridColums + 2] with a border of static walls, and row 1 is the top row:
 * a cell (row, column) lies at x = (column - (gridColums + 1) / 2) * 8 and
 * y = ((gridRows + 1) / 2 - row) * 8 in gamePlayObjectParent, which stands at the origin.
 * Pillars stand where row and column are both even, bricks fill a share of the free cells and
 * hide pick-ups, and the cells around spawn points stay clear. Bombs register while they wait,
 * so the AI reads live safety, blast reach and blast times from here.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GridGenerator : MonoBehaviour
{
    /// <summary>
    /// State of one cell. Building and the update methods set the flags, while IsBombCell and
    /// blastReach are rebuilt from the bomb list by RefreshBombCells.
    /// </summary>
    public class CellInfo
    {
        public bool IsStaticWall { get; set; }
        public bool IsDynamicWall { get; set; }
        public bool IsSoulCell { get; set; }
        public bool IsPowerUpCell { get; set; }
        public bool IsBombCell { get; set; }
        /// <summary>
        /// How many registered bombs have this cell in their reach; 0 means no bomb reaches it.
        /// </summary>
        internal int blastReach;
        /// <summary>
        /// The brick standing on the cell, set by SpawnBrick and cleared when the cell is emptied.
        /// </summary>
        internal DynamicWall wall;

        /// <summary>
        /// True only while a brick stands here and reports isDestroying.
        /// </summary>
        public bool IsDynamicWallInDestroyMode { get { return IsDynamicWall && wall != null && wall.isDestroying; } }
        public bool IsEmptyCell { get { return !IsStaticWall && !IsDynamicWall; } }
        /// <summary>
        /// Safe means no wall, no waiting bomb on the cell and no bomb's reach covering it.
        /// </summary>
        public bool IsSafeCell { get { return IsEmptyCell && !IsBombCell && blastReach == 0; } }
    }

    #region Public Variables
    /// <summary>
    /// Set in Awake, so Instance points to the GridGenerator that woke last.
    /// </summary>
    public static GridGenerator Instance;
    public int gridRows = 11;
    public int gridColums = 15;
    /// <summary>
    /// Width and height of a cell in world units; both position conversions scale by it.
    /// </summary>
    public int cellModular = 8;
    public GameObject staticWall;
    public GameObject dynamicWall;
    public GameObject staticKillerWall;
    public GameObject bombTrajectoryCell;
    public GameObject gamePlayCrown;
    public GameObject[] homes;
    public Transform gamePlayObjectParent;
    public Transform staticWallParent;
    public float gridFillingInterval = 0.25f;
    /// <summary>
    /// GenerateLevel takes the size from its arguments, so only the shares and power lists of this
    /// config are read. Because specialPowers starts the power list, MIX and SHIELD are hidden in
    /// any such arena that has at least two bricks.
    /// </summary>
    public GridConfig networkGridConfig = new GridConfig { dynamicWallPercentages = 60, powerUpsPercentages = 30, multiplePowers = new List<Power> { Power.EXTRA_BOMB, Power.POWER_SIZE, Power.SPEED_UP }, specialPowers = new List<Power> { Power.MIX, Power.SHIELD } };
    /// <summary>
    /// In the bonus arena 80 percent of free cells get bricks, and none of them hide a pick-up
    /// because both power lists are empty and the share is 0.
    /// </summary>
    public GridConfig bonusGridConfig = new GridConfig { dynamicWallPercentages = 80, powerUpsPercentages = 0, multiplePowers = new List<Power>(), specialPowers = new List<Power>() };
    /// <summary>
    /// Empty until NewCells runs; the border of static walls makes it two cells larger than the
    /// grid in each direction.
    /// </summary>
    public CellInfo[,] cellInfos = new CellInfo[0, 0];
    public List<DynamicWall> generatedDynamicWalls = new List<DynamicWall>();
    public List<BomberManPower> generatedPowers = new List<BomberManPower>();
    public List<Soul> generatedSouls = new List<Soul>();
    #endregion

    #region Private Variables
    /// <summary>
    /// What At returns for any position off the array. It is a static wall, so such positions read
    /// as blocked and never safe. The update methods check IsInGrid first, so nothing writes to it.
    /// </summary>
    private static readonly CellInfo outside = new CellInfo { IsStaticWall = true };
    /// <summary>
    /// Row and column steps for up, down, left and right; row 1 is the top row, so -1 means up.
    /// </summary>
    private static readonly int[][] sides = { new[] { -1, 0 }, new[] { 1, 0 }, new[] { 0, -1 }, new[] { 0, 1 } };
    /// <summary>
    /// Bombs that are waiting to blast, in the order they were added.
    /// </summary>
    private List<PhotonBomb> activeBombs = new List<PhotonBomb>();
    /// <summary>
    /// Reseeded from the level seed in Build, so Shuffle calls made after a build repeat for the
    /// same seed.
    /// </summary>
    private System.Random shuffleRandom = new System.Random();
    #endregion

    #region Unity Functions
    void Awake()
    {
        Instance = this;
    }
    #endregion

    #region Generation
    public void GenerateOfflineLevel(LevelConfig level)
    {
        // A new seed on each call; the int overload of Random.Range excludes int.MaxValue.
        BuildLevel(level, Random.Range(0, int.MaxValue));
    }

    public void GenerateTrainingLevel(LevelConfig level, int seed)
    {
        // A given seed builds the same arena each time, as long as the config and the spawn
        // positions are the same.
        BuildLevel(level, seed);
    }

    private void BuildLevel(LevelConfig level, int seed)
    {
        // Spawn 0 is the player. AI i takes its configured spawnIndex or i + 1, so three AIs
        // without fixed spots use spawns 0, 1, 2 and 3.
        List<int> spawns = new List<int> { 0 };
        for (int i = 0; i < level.aiConfigs.Count; i++)
        {
            spawns.Add(level.spwanPlayerAtSpeficPosition ? level.aiConfigs[i].spawnIndex : i + 1);
        }
        Build(level.gridConfigs.rows, level.gridConfigs.columns, level.gridConfigs, seed, spawns, false);
    }

    public void GenerateLevel(int seed, int rows, int columns, int levelIndex)
    {
        bool isTeam = GameManager.Instance.multiplayerGameMode == MultiplayerGameMode.TEAM;
        // Player count by level: solo level 0 has 2 and team level 0 has 4; team level 5 reaches
        // 14, and from level 6 on both modes have 14.
        int players = levelIndex >= 6 ? 14 : Mathf.Min(14, (levelIndex + 2) * (isTeam ? 2 : 1));
        List<int> spawns = new List<int>();
        for (int i = 0; i < players; i++)
        {
            spawns.Add(i);
        }
        // isTeam is passed as hasCrown, so only team arenas show the crown.
        Build(rows, columns, networkGridConfig, seed, spawns, false, isTeam);
        if (MultiPlayerGameManager.Instance.networkConnection != null)
        {
            MultiPlayerGameManager.Instance.SendGridConfirmationToTheServer();
        }
    }

    public void GenerateBonusLevel()
    {
        // Uses the size of the last build, or the 11 by 15 defaults before any build, with only
        // spawn 0 and no crown.
        Build(gridRows, gridColums, bonusGridConfig, Random.Range(0, int.MaxValue), new List<int> { 0 }, true);
        GameManager.Instance.ActiveBonusLevelPlayer(0);
        GameManager.Instance.isGameRunning = true;
    }

    public void ClearLevelData()
    {
        // Stopping the coroutines ends a running FillGrid before its cells are reset.
        StopAllCoroutines();
        DestroyChildren(gamePlayObjectParent);
        DestroyChildren(staticWallParent);
        generatedDynamicWalls.Clear();
        generatedPowers.Clear();
        generatedSouls.Clear();
        activeBombs.Clear();
        // Rebuilt at the current size; Build then sets the new size and rebuilds the cells again.
        cellInfos = NewCells();
        gamePlayCrown.SetActive(false);
        DeactiveAllHomes();
        // Build sets this flag again once the arena is laid out.
        GameManager.Instance.isBonusRound = false;
    }

    public void StartGridFilling()
    {
        // Starts closing the arena ring by ring; ClearLevelData stops it.
        StartCoroutine(FillGrid());
    }

    public void ActiveHomes(int team)
    {
        // team indexes homes directly, so it must be below homes.Length.
        homes[team].SetActive(true);
    }

    public void DeactiveAllHomes()
    {
        foreach (GameObject home in homes)
        {
            home.SetActive(false);
        }
    }

    public void Shuffle<T>(List<T> list)
    {
        // Uses shuffleRandom, so the order follows the seed of the last build.
        Shuffle(list, shuffleRandom);
    }

    public void SetDynamicWall(Vector3 pos)
    {
        int[] rc = GetRowColumn(pos);
        // Places a brick with no pick-up; the refresh shortens any bomb arm that now meets it.
        SpawnBrick(rc[0], rc[1], Power.NONE);
        RefreshBombCells();
    }
    #endregion

    #region Positions
    public Vector3 GetPlayerPositionBasedOnGrid(int index)
    {
        // The spawn point is snapped to the center of the cell it falls in.
        return GetCellFromRowColumn(GetRowColumn(MultiPlayerGameManager.Instance.photonPositions[index]));
    }

    public int[] GetRowColumn(Vector3 pos)
    {
        // The inverse of GetCellFromRowColumn, rounding to the nearest cell. On 11 rows by 15
        // columns the center is (6, 8), so the point (16, -8) gives row 6 + 1 = 7 and column 8 + 2
        // = 10.
        return new int[] { (gridRows + 1) / 2 - Mathf.RoundToInt(pos.y / cellModular), (gridColums + 1) / 2 + Mathf.RoundToInt(pos.x / cellModular) };
    }

    public Vector3 GetCellFromRowColumn(int row, int column)
    {
        // Integer division puts the center cell at the origin; cell (7, 10) on 11 by 15 maps back
        // to (16, -8).
        return new Vector3((column - (gridColums + 1) / 2) * cellModular, ((gridRows + 1) / 2 - row) * cellModular, 0);
    }

    public Vector3 GetCellFromRowColumn(int[] rowColumn)
    {
        return GetCellFromRowColumn(rowColumn[0], rowColumn[1]);
    }

    public void UpdateMyRowColumn(Vector3 cell, int[] rowColumn)
    {
        // Writes into the caller's array in place, so every holder of that array sees the new
        // cell.
        int[] rc = GetRowColumn(cell);
        rowColumn[0] = rc[0];
        rowColumn[1] = rc[1];
    }
    #endregion

    #region Cells
    /// <summary>
    /// Positions off the array read the outside cell, so they count as static walls and not as
    /// empty.
    /// </summary>
    public bool IsEmptyCell(Vector3 pos) { return At(pos).IsEmptyCell; }
    public bool IsStaticCell(Vector3 pos) { return At(pos).IsStaticWall; }
    public bool IsDynamicWallCell(Vector3 pos) { return At(pos).IsDynamicWall; }
    public bool IsBombCell(Vector3 pos) { return At(pos).IsBombCell; }
    /// <summary>
    /// Unlike the position overloads, this indexes the array directly, so row and column must lie
    /// within it.
    /// </summary>
    public bool IsBombCell(int row, int column) { return cellInfos[row, column].IsBombCell; }
    public bool IsPowerUpCell(Vector3 pos) { return At(pos).IsPowerUpCell; }

    public bool IsNormalDynamicWallCell(Vector3 pos)
    {
        CellInfo cell = At(pos);
        // Only a brick whose wallHealth is exactly 1 counts.
        return cell.IsDynamicWall && cell.wall != null && cell.wall.wallHealth == 1;
    }

    public GameObject GetPowerUpIfThere(Vector3 pos)
    {
        // Matches on snapped cell centers, so any point inside the cell finds the pick-up; null
        // entries are skipped and the first match wins.
        BomberManPower power = generatedPowers.Find(p => p != null && GetCell(p.transform.localPosition) == GetCell(pos));
        return power != null ? power.gameObject : null;
    }

    public void UpdateEmptyCell(int row, int column)
    {
        // Indexes the array directly, so row and column must be in range; the refresh lets bomb
        // arms reach past the cleared cell.
        cellInfos[row, column].IsDynamicWall = false;
        cellInfos[row, column].wall = null;
        RefreshBombCells();
    }

    public void UpdateDynamicWallCell(Vector3 pos, bool isDynamicWall)
    {
        if (IsInGrid(pos))
        {
            // Only the flag changes; the cell keeps its wall reference.
            At(pos).IsDynamicWall = isDynamicWall;
            RefreshBombCells();
        }
    }

    public void UpdatePowerUpCell(Vector3 pos, bool isPowerUp)
    {
        if (IsInGrid(pos))
        {
            // Pick-ups end blast arms, so the reach is recomputed.
            At(pos).IsPowerUpCell = isPowerUp;
            RefreshBombCells();
        }
    }

    public void UpdateSoulCell(Vector3 pos, bool isSoul)
    {
        if (IsInGrid(pos))
        {
            // Souls do not affect blast arms, so no refresh is needed.
            At(pos).IsSoulCell = isSoul;
        }
    }
    #endregion

    #region Danger
    public bool IsSafeCell(Vector3 pos) { return At(pos).IsSafeCell; }
    public bool IsAffectedByPlayer(int row, int column) { return cellInfos[row, column].blastReach > 0; }

    public bool[,] GetNewSafeCellArray()
    {
        // A snapshot: callers can mark cells in the copy with UpdateSafeCell without changing
        // cellInfos.
        bool[,] safeCells = new bool[cellInfos.GetLength(0), cellInfos.GetLength(1)];
        for (int i = 0; i < safeCells.GetLength(0); i++)
        {
            for (int j = 0; j < safeCells.GetLength(1); j++)
            {
                safeCells[i, j] = cellInfos[i, j].IsSafeCell;
            }
        }
        return safeCells;
    }

    public bool IsSafeCell(bool[,] safeCells, Vector3 pos)
    {
        int[] rc = GetRowColumn(pos);
        // Positions off the array count as unsafe; the index is used only after IsInGrid has
        // passed.
        return IsInGrid(pos) && safeCells[rc[0], rc[1]];
    }

    public void UpdateSafeCell(bool[,] safeCells, Vector3 pos, bool isSafe)
    {
        int[] rc = GetRowColumn(pos);
        if (IsInGrid(pos))
        {
            // Positions off the array are ignored.
            safeCells[rc[0], rc[1]] = isSafe;
        }
    }

    // A bomb caught in another's reach blasts with it, so its time is the smaller of the two.
    public float GetCellBlastTimeRemaining(Vector3 pos)
    {
        // Each bomb starts from its own TimeLeft.
        float[] times = new float[activeBombs.Count];
        for (int i = 0; i < times.Length; i++)
        {
            times[i] = activeBombs[i].TimeLeft;
        }
        // Each pass carries a lower time at least one more link along a chain, so as many passes
        // as there are bombs cover every chain. If A at 1 s reaches B at 3 s, and B reaches C at 5
        // s, then B and C both end at 1 s.
        for (int pass = 0; pass < times.Length; pass++)
        {
            for (int a = 0; a < times.Length; a++)
            {
                for (int b = 0; b < times.Length; b++)
                {
                    if (times[a] < times[b] && Contains(activeBombs[a].reachCells, activeBombs[b].rowColumn))
                    {
                        times[b] = times[a];
                    }
                }
            }
        }
        // float.MaxValue means no registered bomb reaches the cell, which is also the result when
        // there are no bombs.
        float time = float.MaxValue;
        int[] rc = GetRowColumn(pos);
        for (int i = 0; i < times.Length; i++)
        {
            // The soonest of the bombs whose reach covers the cell decides the result.
            if (Contains(activeBombs[i].reachCells, rc))
            {
                time = Mathf.Min(time, times[i]);
            }
        }
        return time;
    }

    public bool IsAnyPlayerInMyRadius(BomberManPhoton man)
    {
        // Counts any other living player, AI or not.
        return IsAnyInMyRadius(man, false);
    }

    public bool IsAnyOtherAIPlayerInMyRadius(BomberManPhoton man)
    {
        // Counts only AI players.
        return IsAnyInMyRadius(man, true);
    }

    public int[] GetNearestPowerUpCell(Vector3 from)
    {
        return GetNearest(from, cell => cell.IsPowerUpCell);
    }

    public int[] GetNearestDynamicWallRowColumn(Vector3 from)
    {
        // Leaves out bricks that are already being destroyed;
        // GetNearestDestroyModeDynamicWallRowColumn finds only those.
        return GetNearest(from, cell => cell.IsDynamicWall && !cell.IsDynamicWallInDestroyMode);
    }

    public int[] GetNearestDestroyModeDynamicWallRowColumn(Vector3 from)
    {
        return GetNearest(from, cell => cell.IsDynamicWallInDestroyMode);
    }
    #endregion

    #region Bombs
    internal void AddBomb(PhotonBomb bomb)
    {
        // The refresh marks the new bomb's cell and stops other bombs' arms at it.
        activeBombs.Add(bomb);
        RefreshBombCells();
    }

    internal void RemoveBomb(PhotonBomb bomb)
    {
        // Refreshes only when the bomb was registered.
        if (activeBombs.Remove(bomb))
        {
            RefreshBombCells();
        }
    }

    internal PhotonBomb GetBombAt(int[] rc)
    {
        // The first bomb on exactly that cell, or null.
        return activeBombs.Find(b => b.rowColumn[0] == rc[0] && b.rowColumn[1] == rc[1]);
    }

    // The center, then each arm up to size - 1 cells: a static wall ends the arm before it; a brick
    // (unless the blast pierces bricks), a bomb or a pick-up ends it on its cell.
    internal List<int[]> GetBlastCells(int[] rc, int size, bool throughBricks)
    {
        // The center is included whatever lies on it. The border of static walls stops every arm
        // before it leaves the array, so no bounds check is needed while rc is inside. Size 3 at
        // (5, 5) with a brick at (5, 7) gives a right arm of (5, 6) and (5, 7); size 1 gives only
        // the center.
        List<int[]> cells = new List<int[]> { rc };
        foreach (int[] side in sides)
        {
            for (int i = 1; i < size; i++)
            {
                int[] next = { rc[0] + side[0] * i, rc[1] + side[1] * i };
                CellInfo cell = cellInfos[next[0], next[1]];
                if (cell.IsStaticWall)
                {
                    break;
                }
                cells.Add(next);
                // A cell that stops the arm is added before the break, so whatever it holds is
                // hit.
                if ((cell.IsDynamicWall && !throughBricks) || cell.IsBombCell || cell.IsPowerUpCell)
                {
                    break;
                }
            }
        }
        return cells;
    }
    #endregion

    #region Private Functions
    private void Build(int rows, int columns, GridConfig config, int seed, List<int> spawnIndices, bool isBonus, bool hasCrown = false)
    {
        // Clearing runs first at the old size; then the size changes and the cells are rebuilt at
        // the new size.
        ClearLevelData();
        gridRows = rows;
        gridColums = columns;
        // Called after the new size is set and before photonPositions are read below.
        MultiPlayerGameManager.Instance.SetGridPlayersPostion();
        // The layout and Shuffle use separate generators seeded alike, so later Shuffle calls do
        // not disturb the layout.
        System.Random random = new System.Random(seed);
        shuffleRandom = new System.Random(seed);
        cellInfos = NewCells();

        List<int[]> spawns = spawnIndices.ConvertAll(i => GetRowColumn(GetPlayerPositionBasedOnGrid(i)));
        // The grid center is (6, 8) on 11 by 15. With the crown it joins the spawns, so it gets no
        // pillar even though both indexes are even, and its neighbours stay clear.
        int[] center = { (rows + 1) / 2, (columns + 1) / 2 };
        if (hasCrown)
        {
            spawns.Add(center);
        }
        List<int[]> freeCells = new List<int[]>();
        for (int i = 0; i < rows + 2; i++)
        {
            for (int j = 0; j < columns + 2; j++)
            {
                bool isBorder = i == 0 || j == 0 || i == rows + 1 || j == columns + 1;
                // Border cells and cells where both indexes are even become walls, except that a
                // pillar is never placed on a spawn cell.
                if (isBorder || (i % 2 == 0 && j % 2 == 0 && !spawns.Exists(s => s[0] == i && s[1] == j)))
                {
                    cellInfos[i, j].IsStaticWall = true;
                    Instantiate(staticWall, GetCellFromRowColumn(i, j), Quaternion.identity).transform.parent = staticWallParent;
                }
                else if (!spawns.Exists(s => Mathf.Abs(s[0] - i) + Mathf.Abs(s[1] - j) <= 1))
                {
                    freeCells.Add(new[] { i, j });
                }
            }
        }

        // After one shuffle, the first cells of the list get bricks. With 100 free cells and 60
        // percent that is 60 bricks, and 30 percent of those gives 18 pick-ups: the special powers
        // first, then random multiple powers to fill the count.
        Shuffle(freeCells, random);
        // Mathf.RoundToInt rounds halves to the even integer, so 2.5 gives 2.
        int bricks = Mathf.RoundToInt(freeCells.Count * config.dynamicWallPercentages / 100f);
        List<Power> powers = new List<Power>(config.specialPowers);
        int powerCount = Mathf.RoundToInt(bricks * config.powerUpsPercentages / 100f);
        // Stops when no multiple powers are listed, because the list could not grow. Special
        // powers are kept even beyond powerCount.
        while (powers.Count < powerCount && config.multiplePowers.Count > 0)
        {
            powers.Add(config.multiplePowers[random.Next(config.multiplePowers.Count)]);
        }
        for (int i = 0; i < bricks; i++)
        {
            // Pick-ups go to the first shuffled bricks; any pick-ups beyond the brick count are
            // dropped.
            SpawnBrick(freeCells[i][0], freeCells[i][1], i < powers.Count ? powers[i] : Power.NONE);
        }

        GameManager.Instance.isBonusRound = isBonus;
        MainCamera.Instance.SetRawBasedCameraSize(rows, columns);
        gamePlayCrown.SetActive(hasCrown);
        // Placed at the center even when the crown is hidden.
        gamePlayCrown.transform.localPosition = GetCellFromRowColumn(center);
        // ActiveHomes(1) is called when team 0 takes the crown, so homes[1] stands on team 0's side.
        for (int i = 0; i < homes.Length; i++)
        {
            // Home 0 stands in the last column and every other home in column 1, all on the center
            // row.
            homes[i].transform.localPosition = GetCellFromRowColumn(center[0], i == 0 ? columns : 1);
        }
    }

    private void SpawnBrick(int row, int column, Power power)
    {
        // Parented under gamePlayObjectParent so that ClearLevelData destroys it; callers refresh
        // bomb reach themselves.
        GameObject obj = Instantiate(dynamicWall, GetCellFromRowColumn(row, column), Quaternion.identity);
        obj.transform.parent = gamePlayObjectParent;
        DynamicWall wall = obj.GetComponent<DynamicWall>();
        wall.associatedPower = power;
        generatedDynamicWalls.Add(wall);
        cellInfos[row, column].IsDynamicWall = true;
        cellInfos[row, column].wall = wall;
    }

    // Rings from the border inwards, each walked clockwise from its top-left cell.
    private IEnumerator FillGrid()
    {
        // Ring count: 11 by 15 gives (11 + 1) / 2 = 6 rings, and ring 6 is the single row 6,
        // columns 6 to 10. Ring 1 there walks 15 + 10 + 14 + 9 = 48 cells.
        for (int ring = 1; ring <= (Mathf.Min(gridRows, gridColums) + 1) / 2; ring++)
        {
            int top = ring, left = ring, bottom = gridRows + 1 - ring, right = gridColums + 1 - ring;
            List<int[]> cells = new List<int[]>();
            for (int j = left; j <= right; j++) cells.Add(new[] { top, j });
            for (int i = top + 1; i <= bottom; i++) cells.Add(new[] { i, right });
            // These guards stop a ring of one row or one column from adding its cells twice.
            for (int j = right - 1; j >= left && bottom > top; j--) cells.Add(new[] { bottom, j });
            for (int i = bottom - 1; i > top && right > left; i--) cells.Add(new[] { i, left });
            foreach (int[] rc in cells)
            {
                // Walls already standing are skipped without a wait.
                if (cellInfos[rc[0], rc[1]].IsStaticWall)
                {
                    continue;
                }
                // The wait comes before each cell, and the cell is read after it because bricks
                // may have been cleared in the meantime.
                yield return new WaitForSeconds(gridFillingInterval);
                CellInfo cell = cellInfos[rc[0], rc[1]];
                Vector3 pos = GetCellFromRowColumn(rc);
                if (cell.wall != null)
                {
                    generatedDynamicWalls.Remove(cell.wall);
                    Destroy(cell.wall.gameObject);
                }
                GameObject power = GetPowerUpIfThere(pos);
                if (power != null)
                {
                    Destroy(power);
                }
                cell.IsDynamicWall = false;
                cell.wall = null;
                // The cell turns static, so blast arms stop before it and At reports a wall.
                cell.IsStaticWall = true;
                Instantiate(staticKillerWall, pos, Quaternion.identity).transform.parent = staticWallParent;
                RefreshBombCells();
            }
        }
    }

    private void RefreshBombCells()
    {
        // A full rebuild. Every cell is reset, then all bomb cells are marked before any reach is
        // computed, so each arm stops at every other bomb.
        foreach (CellInfo cell in cellInfos)
        {
            cell.IsBombCell = false;
            cell.blastReach = 0;
        }
        foreach (PhotonBomb bomb in activeBombs)
        {
            cellInfos[bomb.rowColumn[0], bomb.rowColumn[1]].IsBombCell = true;
        }
        foreach (PhotonBomb bomb in activeBombs)
        {
            // Big bombs pierce bricks. reachCells is kept on the bomb for
            // GetCellBlastTimeRemaining.
            bomb.reachCells = GetBlastCells(bomb.rowColumn, bomb.size, bomb.isBigBomb);
            foreach (int[] rc in bomb.reachCells)
            {
                cellInfos[rc[0], rc[1]].blastReach++;
            }
        }
    }

    private bool IsAnyInMyRadius(BomberManPhoton man, bool onlyAI)
    {
        // The reach man's flame_Size would have from his cell, with bricks stopping it; killed
        // players and man himself are skipped.
        List<int[]> cells = GetBlastCells(GetRowColumn(man.myCell), man.flame_Size, false);
        foreach (BomberManPhoton other in GameManager.Instance.connectedPlayers)
        {
            if (other != null && other != man && !other.isKilled && (!onlyAI || other.isAIMan) && Contains(cells, GetRowColumn(other.myCell)))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Nearest by row distance plus column distance, ignoring walls in between; returns null when
    /// no cell matches.
    /// </summary>
    private int[] GetNearest(Vector3 from, System.Predicate<CellInfo> match)
    {
        int[] start = GetRowColumn(from);
        int[] nearest = null;
        int best = int.MaxValue;
        for (int i = 0; i < cellInfos.GetLength(0); i++)
        {
            for (int j = 0; j < cellInfos.GetLength(1); j++)
            {
                int distance = Mathf.Abs(i - start[0]) + Mathf.Abs(j - start[1]);
                // Strict less-than keeps the first cell in row order when distances tie.
                if (distance < best && match(cellInfos[i, j]))
                {
                    best = distance;
                    nearest = new[] { i, j };
                }
            }
        }
        return nearest;
    }

    private CellInfo At(Vector3 pos)
    {
        int[] rc = GetRowColumn(pos);
        // Positions off the array get the shared outside cell.
        return IsInGrid(pos) ? cellInfos[rc[0], rc[1]] : outside;
    }

    private bool IsInGrid(Vector3 pos)
    {
        int[] rc = GetRowColumn(pos);
        // The bounds include the border rows and columns.
        return rc[0] >= 0 && rc[1] >= 0 && rc[0] < cellInfos.GetLength(0) && rc[1] < cellInfos.GetLength(1);
    }

    private Vector3 GetCell(Vector3 pos)
    {
        return GetCellFromRowColumn(GetRowColumn(pos));
    }

    private CellInfo[,] NewCells()
    {
        // Sized from gridRows and gridColums as they stand, with each cell new and every flag
        // false.
        CellInfo[,] cells = new CellInfo[gridRows + 2, gridColums + 2];
        for (int i = 0; i < gridRows + 2; i++)
        {
            for (int j = 0; j < gridColums + 2; j++)
            {
                cells[i, j] = new CellInfo();
            }
        }
        return cells;
    }

    private static bool Contains(List<int[]> cells, int[] rc)
    {
        // Compares values, since equal cells arrive in different arrays.
        return cells.Exists(c => c[0] == rc[0] && c[1] == rc[1]);
    }

    private static void Shuffle<T>(List<T> list, System.Random random)
    {
        // Fisher–Yates: each item swaps with one at or below its index, so the same seed gives the
        // same order.
        for (int i = list.Count - 1; i > 0; i--)
        {
            int k = random.Next(i + 1);
            T item = list[i];
            list[i] = list[k];
            list[k] = item;
        }
    }

    private void DestroyChildren(Transform parent)
    {
        // Destroy takes effect at the end of the frame, so childCount does not shrink inside the
        // loop and every child is reached.
        for (int i = 0; i < parent.childCount; i++)
        {
            Destroy(parent.GetChild(i).gameObject);
        }
    }
    #endregion
}
