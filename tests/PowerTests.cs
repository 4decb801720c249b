/*
 * Tests hero powers, the ice freeze, the screen blink, the shield pick-up, the tutorial and a
 * laser from the network peer. Each test boots a Game, starts a level through Level or Start, and
 * drives it with Run, RunUntil and Call on handler names. Start chooses the hero through the level
 * selection's value-change handler and then opens either a training level or zone 0. PickUp drops
 * a power pick-up on the bomber, and Flags snapshots the bomber's bool fields so a test can
 * compare them before and after a power. Every test disposes its Game through a using block.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PowerTests
{
    [Fact]
    public void AHerosMixPickUpRunsItsPowerForItsTimeAndRestoresItsFlags()
    {
        // A training level has no AI bombers, so aiTargets[0] here is the bomber under test.
        using (var game = Level(PlayerType.SUPER_FLAME))
        {
            var man = GameManager.Instance.aiTargets[0];
            int flame = man.flame_Size;
            PickUp(man, Power.MIX);
            // The MIX pick-up on a SUPER_FLAME hero must add a SuperFlame component within one
            // second.
            game.RunUntil(() => man.GetComponent<SuperFlame>() != null, 1);
            Assert.True(man.isMaxFlameSize && man.specialPowers.GetComponentsInChildren<ParticleSystem>().Any(p => p.isPlaying));
            // The flame grows by the upgraded strength. For example, a flame of 2 with an upgrade
            // value of 1 must become 3.
            Assert.Equal(flame + PlayerData.Instance.PlayerProgress.GetXPowerStrengthUpgradeValue(PlayerType.SUPER_FLAME), man.flame_Size);
            // Running to half a second before the upgraded time, then one second more, brackets
            // the end of the power to within ±0.5 s.
            game.Run(PlayerData.Instance.PlayerProgress.GetXPowerTimeUpgradeValue(PlayerType.SUPER_FLAME) - 0.5f);
            Assert.NotNull(man.GetComponent<SuperFlame>());
            game.Run(1);
            Assert.Null(man.GetComponent<SuperFlame>());
            Assert.False(man.isMaxFlameSize || man.specialPowers.GetComponentsInChildren<ParticleSystem>().Any(p => p.isPlaying));
            Assert.Equal(flame, man.flame_Size);
        }
    }

    // Each hero on a level of its own, its VFX in place; a power that fixes its own time (bullets, laser, placer, stealer) keeps it.
    [Fact]
    public void EachPowerRunsForItsConfiguredTimeAndEndsWithItsFlagsRestored()
    {
        using (var game = new Game())
        {
            game.Boot();
            foreach (var config in GameManager.Instance.specialPowerConfigs)
            {
                // Each config gets a fresh training level with that power's hero, so aiTargets[0]
                // is read again after every Start.
                Start(game, config.specialPower, false);
                var man = GameManager.Instance.aiTargets[0];
                var flags = Flags(man);
                // The power is added through the same call path as the console, with the config's
                // time and strength passed as strings.
                game.Call("SpecialPower.AddPower", "BomberManPhoton", config.specialPower.ToString(), config.powerTime.ToString(), config.powerStrength.ToString());
                // specialPowers maps a power to its component type. The cast to PowerMan gives
                // access to isActivated and the powerTime that the component actually uses.
                var power = (PowerMan)man.GetComponent(SpecialPower.Instance.specialPowers[config.specialPower]);
                Assert.True(power.isActivated, config.specialPower.ToString());
                game.Run(power.powerTime - 0.5f);
                // Assert.True on a Unity object uses its bool conversion, which is true until the
                // component is destroyed.
                Assert.True(power, config.specialPower.ToString());
                game.Run(1);
                Assert.False(power, config.specialPower.ToString());
                // The joined name=value string must match the snapshot taken before the power, so
                // every bool field must be back to its earlier value.
                Assert.Equal(flags, Flags(man));
            }
        }
    }

    [Fact]
    public void TheIceManFreezesABomberItTouchesForItsStrength()
    {
        using (var game = Level(PlayerType.ICE_MEN, true))
        {
            var (man, ai) = (GameManager.Instance.aiTargets[0], GameManager.Instance.aiPlayers[0]);
            // Eight units is one cell, as the other tests measure it, so the AI stands right
            // beside the Ice Man.
            ai.transform.position = man.transform.position + Vector3.right * 8;
            // With time 10 and strength 2, the freeze is expected to last about two seconds:
            // frozen at 0.2 s and free again two seconds later.
            game.Call("SpecialPower.AddPower", "BomberManPhoton", "ICE_MEN", "10", "2");
            game.Run(0.2f);
            Assert.True(ai.isFreezedByIceMan && ai.freezedImage.activeSelf);
            game.Run(2);
            Assert.False(ai.isFreezedByIceMan);
        }
    }

    // Another bomber's screen blink fades this player's screen in for its seconds.
    [Fact]
    public void AScreenBlinkFadesTheScreen()
    {
        using (var game = new Game())
        {
            game.Boot();
            var blinking = GUIManager.Instance.blinkingView;
            // Halfway through a one-second blink, the image's alpha should lie between its ends.
            blinking.StartBlinking(1);
            game.Run(0.5f);
            Assert.InRange(blinking.blinkImage.color.a, 0.2f, 0.8f);
        }
    }

    [Fact]
    public void AShieldPickUpTakesOneBlast()
    {
        using (var game = Level(PlayerType.NORMAL))
        {
            var man = GameManager.Instance.aiTargets[0];
            PickUp(man, Power.SHIELD);
            game.Run(0.5f);
            Assert.True(man.isShield);
            // The bomber bombs its own cell. The shield must absorb the blast, leaving no shield
            // shown and no revive offer.
            man.GenerateBomb();
            // This waits up to 5 s for the blast to use up the shield.
            game.RunUntil(() => !man.isShield, 5);
            game.Run(1);
            Assert.False(man.shield.activeSelf || game.Live<Bomberman.UI.ReviveView>().gameObject.activeInHierarchy);
        }
    }

    [Fact]
    public void TheTutorialTakesThePlayerFromTheCellToTheFinish()
    {
        using (var game = new Game())
        {
            game.Boot();
            var training = TrainingManager.Instance;
            var message = game.Live<MessageView>();
            // The training level is started directly rather than through Start, so the welcome
            // message is left for Step to handle.
            game.Call("LevelManager.PlayTrainigLevel");
            Step(game, message, "Welcome");
            Assert.Equal(TrainingStep.MOVE, training.trainingProgressStep);
            // Input scheme "0" selects the keys, which Walk holds.
            game.Call("Bomberman.UI.InputSettingView.OnInput", "0");
            Walk(game, KeyCode.DownArrow, 0.6f);
            Walk(game, KeyCode.RightArrow, 0.6f);
            // Two 0.6 s walks, down then right, must leave the player on the cell at row 3, column
            // 3.
            Assert.Equal(GridGenerator.Instance.GetCellFromRowColumn(3, 3), training.player.myCell);
            Step(game, message, "place the bomb");
            Assert.True(training.trainingView.inputBombButton.activeSelf);
            Walk(game, KeyCode.Space, 0.1f);
            Step(game, message, "move player away");
            Walk(game, KeyCode.LeftArrow, 0.6f);
            Step(game, message, "collect");
            Walk(game, KeyCode.RightArrow, 0.6f);
            // Any of these walks can pass over a pick-up. While the tutorial runs, a pick-up
            // pauses the game (timeScale 0) until its info is acknowledged.
            foreach (var (key, time) in new[] { (KeyCode.UpArrow, 0.4f), (KeyCode.DownArrow, 0.8f), (KeyCode.UpArrow, 0.1f), (KeyCode.RightArrow, 0.4f) })
            {
                Walk(game, key, time);
                if (Time.timeScale == 0)
                {
                    Assert.True(training.trainingView.bombPowerInfo.activeSelf);
                    game.Call("TrainingView.OnBombPowerInfoOk");
                }
            }
            // The closing message still has to pause the game, because Step asserts timeScale 0
            // before tapping OK.
            Step(game, message, "Well Done \n Now you know");
            Assert.Equal(1, Time.timeScale);
            Assert.False(training.trainingView.bombPowerInfo.activeSelf);

            // The tutorial is over: a pick-up in the next level no longer pauses the game for its info.
            Start(game, PlayerType.NORMAL, true);
            PickUp(GameManager.Instance.aiTargets[0], Power.EXTRA_BOMB);
            game.Run(1);
            Assert.Equal(1, Time.timeScale);
        }
    }

    // The other peer's bomber, standing still, fires a laser: its copy here fires that way and stays where it stands.
    [Fact]
    public void ALaserFromTheOtherPeerLeavesItsStillBomberStill()
    {
        using (var game = Level(PlayerType.NORMAL, true))
        {
            var ai = GameManager.Instance.aiPlayers[0];
            // With its AI disabled, only the network events below can move this bomber.
            ai.GetComponent<BomberManAI>().enabled = false;
            // The laser is aimed at a free cell, LEFT if that cell is empty and RIGTH otherwise.
            var side = GridGenerator.Instance.IsEmptyCell(ai.GetNextMovingCell(MovementSide.LEFT)) ? MovementSide.LEFT : MovementSide.RIGTH;
            Vector3 at = ai.transform.position;
            // A network position with side NONE marks the remote bomber as standing at that
            // position.
            MultiPlayerGameManager.RaiseOnNetworkPositionAndSide(at, MovementSide.NONE, ai.playerNo);
            MultiPlayerGameManager.RaiseOnNetworkLaserBullet(ai.GetDirectionBasedOnMovementSide(side), ai.playerNo, at, side);
            // Exactly one Laser_Bullet must exist, and it must carry the side that was sent.
            Assert.Equal(side, Object.FindObjectsOfType<Laser_Bullet>().Single().side);
            game.Run(0.5f);
            Assert.Equal(at, ai.transform.position);
        }
    }

    // Waits for the tutorial's message with that text, then taps its OK.
    static void Step(Game game, MessageView message, string text)
    {
        // This waits up to 10 s for the message to be active and to contain the text.
        game.RunUntil(() => message.gameObject.activeInHierarchy && message.messageText.text.Contains(text), 10);
        // Every tutorial message pauses the game until its OK is tapped.
        Assert.Equal(0, Time.timeScale);
        game.Call("MessageView.OnMessageOK");
    }

    static void Walk(Game game, KeyCode key, float seconds)
    {
        // The key is held for the given seconds, and the game runs half a second longer so the
        // move can finish.
        Engine.HoldKey(key, seconds);
        game.Run(seconds + 0.5f);
    }

    // A level with that hero (the older level selection's hero choice): the tutorial's, past its welcome, has no AI to
    // take the player's time; zone 0 has AIs.
    static Game Level(PlayerType hero, bool zone = false)
    {
        // The Game is returned undisposed, and the calling test's using block owns it.
        var game = new Game();
        game.Boot();
        Start(game, hero, zone);
        return game;
    }

    static void Start(Game game, PlayerType hero, bool zone)
    {
        // The hero is passed to the selection handler as its enum's integer value in string form.
        game.Call("LevelSelectionView.OnValuesChange", ((int)hero).ToString());
        // A zone level takes its zone number as an argument ("0"), while the training level takes
        // no arguments.
        game.Call(zone ? "LevelManager.PlayFromZone" : "LevelManager.PlayTrainigLevel", zone ? new[] { "0" } : new string[0]);
        // A training level is given half a second longer to load before its welcome message is
        // dismissed.
        game.Run(zone ? 1 : 1.5f);
        if (!zone)
            game.Call("MessageView.OnMessageOK");
    }

    // A pick-up where the bomber stands, as a broken brick leaves it.
    static void PickUp(BomberManPhoton man, Power power)
    {
        // The power prefab is instantiated at the bomber's position and parented under the
        // gameplay objects, as a dropped pick-up would be.
        var pick = Object.Instantiate(GameManager.Instance.power, man.transform.position, Quaternion.identity);
        pick.transform.parent = GridGenerator.Instance.gamePlayObjectParent;
        pick.GetComponent<BomberManPower>().SetPower(power);
    }

    /// <summary>
    /// Reflection reads every public field of type bool and joins them as name=value pairs, giving
    /// one comparable string per bomber.
    /// </summary>
    static string Flags(BomberManPhoton man) =>
        string.Join(",", typeof(BomberManPhoton).GetFields().Where(f => f.FieldType == typeof(bool)).Select(f => f.Name + "=" + f.GetValue(man)));
}
