/*
 * Checks the arena in a zone level started by ZoneTests.Play: the grid's size, walls, bricks and
 * powers, and that generation is repeatable for the same arguments. It also covers the older
 * BomberMan's snap onto grid lines, a killer wall in respawn mode, and a chained bomb blast. Place
 * moves a bomber onto a cell and refreshes its properties before any command. Brick turns a cell
 * into a brick only if it is not one already.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The arena's rules (GridGenerator, PhotonBomb) in a zone level started from the scene.
public class RulesTests
{
    [Fact]
    public void AnOfflineLevelHasTheZonesGrid()
    {
        using (var game = ZoneTests.Play(new Game()))
        {
            var grid = GridGenerator.Instance;
            var config = LevelManager.Instance.currentRunningLevel.gridConfigs;
            // The grid carries a ring of border cells. For example, 11 rows and 13 columns give a
            // 13 by 15 array.
            Assert.Equal(config.rows + 2, grid.cellInfos.GetLength(0));
            Assert.Equal(config.columns + 2, grid.cellInfos.GetLength(1));
            // Border cell (0,5) and pillar (2,2) must be static walls, while the corner (1,1) must
            // be open.
            Assert.True(grid.cellInfos[0, 5].IsStaticWall && grid.cellInfos[2, 2].IsStaticWall && !grid.cellInfos[1, 1].IsStaticWall);
            // Three cells per bomber (the player plus each AI) are kept clear before bricks are
            // placed. For example, 100 open cells with 3 AIs leave 100 − 12 = 88, and a 50%
            // setting then gives 44 bricks.
            int free = grid.cellInfos.Cast<GridGenerator.CellInfo>().Count(c => !c.IsStaticWall) - 3 * (1 + LevelManager.Instance.currentRunningLevel.aiConfigs.Count);
            Assert.Equal(Mathf.RoundToInt(free * config.dynamicWallPercentages / 100f), grid.generatedDynamicWalls.Count);
            // The player's corner and its two neighbours must stay clear.
            Assert.True(grid.cellInfos[1, 1].IsEmptyCell && grid.cellInfos[1, 2].IsEmptyCell && grid.cellInfos[2, 1].IsEmptyCell);
            int powers = grid.generatedDynamicWalls.Count(w => w.associatedPower != Power.NONE);
            // The share of bricks that carry a power is rounded the same way as the brick count.
            Assert.Equal(Mathf.RoundToInt(grid.generatedDynamicWalls.Count * config.powerUpsPercentages / 100f), powers);
            // The count uses Unity's bool conversion, so only live entries are counted.
            Assert.Equal(3, GameManager.Instance.connectedPlayers.Count(p => p));
        }
    }

    [Fact]
    public void OneSeedGivesOneGrid()
    {
        using (var game = ZoneTests.Play(new Game()))
        {
            var grid = GridGenerator.Instance;
            // Each cell is encoded as S, D or ., followed by each brick's power in order, so the
            // whole grid becomes one string.
            string Cells() => string.Concat(grid.cellInfos.Cast<GridGenerator.CellInfo>().Select(c => c.IsStaticWall ? 'S' : c.IsDynamicWall ? 'D' : '.'))
                + string.Concat(grid.generatedDynamicWalls.Select(w => w.associatedPower));
            // The same arguments twice must give the same string. Changing only the first argument
            // must give a different one.
            grid.GenerateLevel(7, 11, 13, 0);
            string first = Cells();
            grid.GenerateLevel(7, 11, 13, 0);
            Assert.Equal(first, Cells());
            grid.GenerateLevel(8, 11, 13, 0);
            Assert.NotEqual(first, Cells());
        }
    }

    // The older LAN bomber, walking up or right off its grid line, slides a quarter unit a frame onto the nearer line,
    // below as above.
    [Fact]
    public void TheOlderBomberSlidesOntoTheNearerGridLine()
    {
        using (var game = ZoneTests.Play(new Game()))
        {
            var go = new GameObject("BomberMan");
            // The object stays inactive while BomberMan is added, so its animation controller and
            // speed are set before the component's activation callbacks run.
            go.SetActive(false);
            var man = go.AddComponent<BomberMan>();
            (man.bomberManAnimationController, man.movementSpeed) = (GameManager.Instance.connectedPlayers[0].bomberManAnimationController, 0.5f);
            go.SetActive(true);
            // Lines lie every 8 units, and each frame moves 0.5 units along the walk with a 0.25
            // snap across it. From (11,0) going up, x goes from 11 toward 8, giving 10.75. From
            // (5,0), x goes toward 8, giving 5.25. Going right from (0,11), y becomes 10.75.
            foreach (var (up, from, to) in new[] { (true, new Vector3(11, 0), new Vector3(10.75f, 0.5f)), (true, new Vector3(5, 0), new Vector3(5.25f, 0.5f)), (false, new Vector3(0, 11), new Vector3(0.5f, 10.75f)) })
            {
                go.transform.position = from;
                if (up) man.OnUP(); else man.OnRigth();
                // Exactly one frame runs, so each position reflects a single step.
                game.Run(Engine.FrameTime);
                Assert.Equal(to, go.transform.position);
            }
        }
    }

    // In a respawn-mode match a closing wall kills the bomber that touches it, which then waits to respawn.
    [Fact]
    public void AKillerWallKillsInRespawnModeAndTheRespawnWaitStarts()
    {
        using (var game = ZoneTests.Play(new Game()))
        {
            foreach (var ai in GameManager.Instance.aiPlayers)
                ai.GetComponent<BomberManAI>().enabled = false;
            (GameManager.Instance.gameMode, GameManager.Instance.multiplayerGameMode) = (GameMode.ONLINE, MultiplayerGameMode.RESPAWN_MODE);
            MultiPlayerGameManager.Instance.SetNetwork(true);
            int wait = 0;
            // The handler stores the seconds that the respawn wait starts with.
            GameManager.OnRespwanThreadStart started = s => wait = s;
            GameManager.onRespwanThreadStart += started;
            var me = GameManager.Instance.connectedPlayers[0];
            Object.Instantiate(GridGenerator.Instance.staticKillerWall, me.transform.position, Quaternion.identity);
            game.Run(0.2f);
            // The handler is removed from the static event before asserting, so it does not stay
            // subscribed if the assert fails.
            GameManager.onRespwanThreadStart -= started;
            Assert.InRange(wait, 10, 14);
        }
    }

    [Fact]
    public void ABombBreaksWhatItReachesKillsAndChains()
    {
        using (var game = ZoneTests.Play(new Game()))
        {
            var grid = GridGenerator.Instance;
            var me = GameManager.Instance.connectedPlayers[0];
            var ai = GameManager.Instance.aiPlayers[0];
            foreach (var other in GameManager.Instance.aiPlayers)
                other.GetComponent<BomberManAI>().enabled = false;
            // The player bombs (1,3), a brick right of it and the AI standing there, then (1,2), a brick behind the pillar (2,2).
            grid.UpdateEmptyCell(1, 3);
            Brick(grid, 1, 4);
            Brick(grid, 3, 2);
            (me.noOfBomb, me.flame_Size) = (2, 3);
            Place(grid, me, 1, 3);
            me.OnBombPlaceCommand();
            // The AI is moved onto the bombed cell so the first blast hits it.
            Place(grid, ai, 1, 3);
            game.Run(1.5f);
            Place(grid, me, 1, 2);
            me.OnBombPlaceCommand();
            // Both bombs are now in use.
            Assert.False(me.HasBomb());
            // (2,1) is outside row 1 and column 2, so neither blast reaches the player there.
            Place(grid, me, 2, 1);
            game.Run(1);
            // At 2.5 s both bombs are still armed, with their colliders on.
            Assert.Equal(2, Object.FindObjectsOfType<PhotonBomb>().Count(b => b.GetComponent<Collider2D>().enabled));
            game.Run(1); // the first bomb at 3 s chains the second, whose own fuse ends at 4.5 s
            Assert.DoesNotContain(Object.FindObjectsOfType<PhotonBomb>(), b => b.GetComponent<Collider2D>().enabled);
            Assert.True(grid.cellInfos[1, 4].IsEmptyCell);
            // The pillar at (2,2) stops the second blast, so the brick behind it is neither broken
            // nor set to break.
            Assert.True(grid.cellInfos[3, 2].IsDynamicWall && !grid.cellInfos[3, 2].IsDynamicWallInDestroyMode);
            Assert.False(ai.enabled); // killed
            Assert.True(me.enabled);
            // Once their blasts are over, the bombs are given back to the player.
            Assert.True(me.HasBomb());
            game.Run(1);
            me.OnBombPlaceCommand();
            // Only the newly placed bomb exists, so the exploded bombs are gone.
            Assert.Single(Object.FindObjectsOfType<PhotonBomb>());
        }
    }

    static void Place(GridGenerator grid, BomberManPhoton man, int row, int column)
    {
        // Only the transform moves. UpdateMyProperties runs before the next command so that the
        // command acts from the new cell.
        man.transform.position = grid.GetCellFromRowColumn(row, column);
        man.UpdateMyProperties();
    }

    static void Brick(GridGenerator grid, int row, int column)
    {
        // The check avoids calling SetDynamicWall on a cell that is already a brick.
        if (!grid.cellInfos[row, column].IsDynamicWall)
            grid.SetDynamicWall(grid.GetCellFromRowColumn(row, column));
    }
}
