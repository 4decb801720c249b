using Bomberman.UI;
using Xunit;

public class AccountTests
{
    [Fact]
    public void FirstBootCreatesAGuestAndTheNextBootReadsItBack()
    {
        string key;
        using (var game = new Game())
        {
            game.Boot();
            key = FirebaseManager.PlayerUniqueKey;
            Assert.NotEmpty(key);
            Assert.Equal("GUEST", PlayerData.Instance.UserName);
            Assert.True(game.Live<HomeView>().gameObject.activeInHierarchy);
            Assert.Equal(PlayerData.Instance.PlayerProgress.Coins.ToString(), game.Live<HeaderView>().coinsText.text);
            using (var again = new Game(game.Data))
            {
                again.Boot();
                Assert.Equal(key, FirebaseManager.PlayerUniqueKey);
            }
        }
    }
}
