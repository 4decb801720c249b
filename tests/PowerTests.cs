using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class PowerTests
{
    [Fact]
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

    static System.Collections.Generic.Dictionary<string, object> Snap(BomberManPhoton man) =>
        typeof(BomberManPhoton).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .Where(f => f.FieldType == typeof(bool) || f.FieldType == typeof(int) || f.FieldType == typeof(float)).ToDictionary(f => f.Name, f => f.GetValue(man));

    static string Diff(System.Collections.Generic.Dictionary<string, object> a, System.Collections.Generic.Dictionary<string, object> b) =>
        string.Join(", ", a.Keys.Where(k => !Equals(a[k], b[k])).Select(k => k + " " + a[k] + "->" + b[k]));
}
