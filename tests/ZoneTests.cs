using System.Linq;
using Bomberman.UI;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class ZoneTests
{
    readonly ITestOutputHelper log;
    public ZoneTests(ITestOutputHelper log) => this.log = log;

    [Fact]
    public void Explore()
    {
        using (var game = new Game())
        {
            game.Boot();
            game.Call("Bomberman.UI.HomeView.OnPlay");
            game.Run(1);
            game.Call("Bomberman.UI.RandomSlotView.OnSpin");
            game.RunUntil(() => game.Live<RandomHeroSelectedView>() != null && game.Live<RandomHeroSelectedView>().gameObject.activeInHierarchy);
            game.Call("Bomberman.UI.RandomHeroSelectedView.OnStart");
            game.RunUntil(() => GameManager.Instance.isGameRunning);
            for (int i = 0; i < 40 && GameManager.Instance.isGameRunning; i++)
            {
                game.Run(2);
                log.WriteLine(string.Join(" ", GameManager.Instance.connectedPlayers.Where(p => p).Select(p => p.name + p.myCell + (p.enabled ? "" : "K"))) + " bombs " + Object.FindObjectsOfType<PhotonBomb>().Length + " bricks " + GridGenerator.Instance.generatedDynamicWalls.Count);
            }
            log.WriteLine(Program.Show());
            log.WriteLine(System.IO.File.ReadAllText(System.IO.Path.Combine(game.Data, "firebase.json")).Substring(0, 100));
        }
    }
}
