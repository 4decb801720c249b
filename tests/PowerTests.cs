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
