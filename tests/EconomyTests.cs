using System.Linq;
using Bomberman.UI;
using Xunit;

public class EconomyTests
{
    static PlayerProgress Progress => PlayerData.Instance.PlayerProgress;

    // Taps the chest in the reward view until the view leaves.
    static void TapChest(Game game)
    {
        var view = game.Live<ChestRewardView>();
        game.RunUntil(() => view.currentChest != null);
        for (int taps = 0; view.gameObject.activeSelf; taps++)
        {
            Assert.True(taps < 20);
            game.Call("Bomberman.UI.ChestRewardView.OnClickChest");
            game.Run(1);
        }
    }

    [Fact]
    public void AChestWonIsLockedThenUnlocksOnServerTimeAndOpensWithItsRewards()
    {
        using (var game = new Game())
        {
            game.Boot();
            game.Call("Bomberman.UI.ChestAreaView.AddNewCapsule", "LEVEL_CAPSULE_1");
            var slot = game.Live<ChestAreaView>().chestSlotViews[0];
            Assert.Equal(CapsuleStatus.LOCKED, slot.playerCapsule.CapsuleStatus);
            Assert.True(slot.unlockChestGO.activeInHierarchy);
            game.Call("Bomberman.UI.ChestSlotView.UnlockCapsule");
            game.Run(60);
            Assert.Equal(CapsuleStatus.IN_PROGRESS, slot.playerCapsule.CapsuleStatus);
            Assert.Equal("00 h 14 m", slot.chestProgressTimeText.text);
            game.Run(850);
            Assert.Equal(CapsuleStatus.OPEN, slot.playerCapsule.CapsuleStatus);
            int coins = Progress.Coins, cards = Progress.XMans.Sum(x => x.Instances);
            game.Call("Bomberman.UI.ChestSlotView.OpenCapsule");
            Assert.Null(slot.playerCapsule);
            Assert.False(slot.chestContentGO.activeSelf);
            TapChest(game);
            Assert.InRange(Progress.Coins - coins, 10, 20);
            Assert.InRange(Progress.XMans.Sum(x => x.Instances) - cards, 1, 2);
            Assert.Equal((coins = Progress.Coins).ToString(), game.Live<HeaderView>().coinsText.text);
            using (var again = new Game(game.Data))
            {
                again.Boot();
                Assert.Equal(coins, Progress.Coins);
                Assert.Empty(Progress.PlayerCapsuleData.PlayerCurrentCapsules);
            }
        }
    }
}
