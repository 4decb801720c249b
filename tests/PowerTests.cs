using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class PowerTests
{
    [Fact(Skip = "x")]
    public void Explore()
    {
        var log = new StringWriter();
        var old = Console.Out;
        Console.SetOut(log);
        try
        {
            using (var game = new Game())
            {
                game.Boot();
                foreach (var cfg in GameManager.Instance.specialPowerConfigs)
                {
                    log.WriteLine("=== " + cfg.specialPower);
                    game.Call("LevelSelectionView.OnValuesChange", ((int)cfg.specialPower).ToString());
                    game.Call("LevelManager.PlayFromZone", "0");
                    game.Run(1);
                    var man = GameManager.Instance.aiTargets[0];
                    var before = Snap(man);
                    game.Call("SpecialPower.AddPower", "BomberManPhoton", cfg.specialPower.ToString(), cfg.powerTime.ToString(), cfg.powerStrength.ToString());
                    game.Run(0.5f);
                    var type = SpecialPower.Instance.specialPowers[cfg.specialPower];
                    log.WriteLine("running: " + (man.GetComponent(type) != null) + " changed: " + Diff(before, Snap(man)));
                    game.Run(cfg.powerTime + 1);
                    log.WriteLine("ended: " + (man.GetComponent(type) == null) + " left: " + Diff(before, Snap(man)) + " ts " + Time.timeScale);
                }
            }
        }
        finally
        {
            Console.SetOut(old);
            File.WriteAllText("/tmp/powers/explore.txt", log.ToString());
        }
    }

    [Fact]
    public void Explore3()
    {
        using (var game = new Game())
        {
            game.Boot();
            game.Call("LevelManager.PlayTrainigLevel");
            game.Run(0.5f);
            var sb = new System.Text.StringBuilder();
            var level = LevelManager.Instance.trainingLevel;
            int found = 0;
            foreach (int n in new[] { 7, 9, 11, 13 })
                foreach (int m in new[] { 7, 9, 11, 13, 15 })
                    for (int w = 10; w <= 90 && found < 6; w += 1)
                        for (int seed = 90; seed <= 90; seed++)
                        {
                            level.gridConfigs.rows = n; level.gridConfigs.columns = m; level.gridConfigs.dynamicWallPercentages = w;
                            GridGenerator.Instance.GenerateTrainingLevel(level, seed);
                            var g = GridGenerator.Instance;
                            var seen = new bool[n + 2, m + 2];
                            var q = new System.Collections.Generic.Queue<(int, int)>();
                            q.Enqueue((1, 1)); seen[1, 1] = true;
                            while (q.Count > 0)
                            {
                                var (i, j) = q.Dequeue();
                                foreach (var (di, dj) in new[] { (0, 1), (1, 0), (0, -1), (-1, 0) })
                                    if (g.cellInfos[i + di, j + dj].IsEmptyCell && !seen[i + di, j + dj]) { seen[i + di, j + dj] = true; q.Enqueue((i + di, j + dj)); }
                            }
                            int bricks = new[] { (2, 3), (4, 3), (3, 2), (3, 4) }.Count(c => g.cellInfos[c.Item1, c.Item2].IsDynamicWall);
                            if (seen[3, 3] && bricks >= 3) { found++; sb.AppendLine($"{n}x{m} walls {w} seed {seed}\n" + Grid()); }
                        }
            File.WriteAllText("/tmp/powers/grid.txt", sb.ToString());
        }
    }

    static string Grid()
    {
        var g = GridGenerator.Instance;
        var sb = new System.Text.StringBuilder();
        for (int i = 0; i < g.cellInfos.GetLength(0); i++)
        {
            for (int j = 0; j < g.cellInfos.GetLength(1); j++)
            {
                var c = g.cellInfos[i, j];
                var pos = g.GetCellFromRowColumn(i, j);
                var w = g.generatedDynamicWalls.Find(x => x.transform.localPosition == pos);
                sb.Append(c.IsStaticWall ? '#' : w != null ? (w.associatedPower == Power.NONE ? 'B' : w.associatedPower.ToString()[0]) : GameManager.Instance.aiTargets[0].myCell == pos ? 'P' : '.');
            }
            sb.AppendLine();
        }
        return sb.ToString();
    }

    [Fact(Skip = "x")]
    public void Explore2()
    {
        var log = new StringWriter();
        var old = Console.Out;
        Console.SetOut(log);
        try
        {
            using (var game = new Game())
            {
                game.Boot();
                foreach (var t in new[] { PlayerType.FIRE_MEN, PlayerType.ICE_MEN, PlayerType.POWER_STEALER, PlayerType.BRICK_BULLET, PlayerType.BRICK_PLACER, PlayerType.LASER, PlayerType.PLAYER_BULLET })
                {
                    log.WriteLine("=== " + t);
                    game.Call("LevelSelectionView.OnValuesChange", ((int)t).ToString());
                    game.Call("LevelManager.PlayFromZone", "0");
                    game.Run(1);
                    var man = GameManager.Instance.aiTargets[0];
                    var ai = GameManager.Instance.aiPlayers[0];
                    ai.transform.position = man.transform.position + new Vector3(8, 0, 0);
                    ai.flame_Size = 5; ai.noOfBomb = 3;
                    var before = Snap(ai);
                    var cfg = GameManager.Instance.GetSpecialPowerConfig(t);
                    game.Call("SpecialPower.AddPower", "BomberManPhoton", t.ToString(), cfg.powerTime.ToString(), cfg.powerStrength.ToString());
                    man.OnRigth();
                    game.Run(0.2f);
                    man.OnStop();
                    log.WriteLine("bricks " + GridGenerator.Instance.generatedDynamicWalls.Count);
                    game.Call("InputManager.RaiseOnPlaceCommand");
                    game.Run(2f);
                    log.WriteLine("bricks " + GridGenerator.Instance.generatedDynamicWalls.Count);
                    log.WriteLine("ai: " + (ai ? Diff(before, Snap(ai)) : "gone") + " ais " + GameManager.Instance.aiPlayers.Count + " man " + Diff(before, Snap(man)));
                    game.Run(16);
                }
            }
        }
        finally
        {
            Console.SetOut(old);
            File.WriteAllText("/tmp/powers/explore2.txt", log.ToString());
        }
    }

    static System.Collections.Generic.Dictionary<string, object> Snap(BomberManPhoton man) =>
        typeof(BomberManPhoton).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .Where(f => f.FieldType == typeof(bool) || f.FieldType == typeof(int) || f.FieldType == typeof(float)).ToDictionary(f => f.Name, f => f.GetValue(man));

    static string Diff(System.Collections.Generic.Dictionary<string, object> a, System.Collections.Generic.Dictionary<string, object> b) =>
        string.Join(", ", a.Keys.Where(k => !Equals(a[k], b[k])).Select(k => k + " " + a[k] + "->" + b[k]));
}
