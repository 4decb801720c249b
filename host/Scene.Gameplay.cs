// The arena's part of the scene: the prefabs that zone and network play instantiate (bomber, AI bomber, bomb, flame
// pool, brick, walls, pick-up, soul, coin, bullets, crown and homes) and the data they index; the zone pages and Home's
// zone picture. A bomber stands at scale 8 (as its spawn animation leaves it), so its box is 0.75 of a cell; the others
// are 6 units in an 8-unit cell.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scene
{
    /// <summary>
    /// Layers for the arena's solid objects. Bomber passes OR their bits into ray masks, so
    /// anything left on layer 0 never blocks a bomber's ray: flames, pick-ups, souls, coins, the
    /// crown and the homes.
    /// </summary>
    const int WallLayer = 8, BrickLayer = 9, BombLayer = 10, ManLayer = 11;

    /// <summary>
    /// The false pass builds the arena prefabs and wires them into GameManager and GridGenerator.
    /// The true pass fills view data on the UI and returns before reaching the prefab code.
    /// </summary>
    static partial void Gameplay(bool filled)
    {
        var game = Get<GameManager>();
        // Read in both passes but used only by the prefab half, for the walls, crown and homes.
        var grid = game.gamePlay.GetComponent<GridGenerator>();
        if (filled)
        {
            var ui = Get<Bomberman.UI.UIManager>();
            var hero = ui.randomHeroView;
            // One entry per RandomHeroViewType, and every one allows a soul reset.
            hero.allViewData = Enum.GetValues(typeof(Bomberman.UI.RandomHeroViewType)).Cast<Bomberman.UI.RandomHeroViewType>()
                .Select(t => new Bomberman.UI.RandomHeroViewData { randomHeroViewType = t, canResetSoul = true }).ToList();
            // Each SlotType value gets its own child view with five Item images, appended to
            // hero.slots in enum order.
            foreach (SlotType slot in Enum.GetValues(typeof(SlotType)))
            {
                var view = Child(hero.transform, slot.ToString()).AddComponent<Bomberman.UI.RandomSlotView>();
                view.slotType = slot;
                view.items = Enumerable.Range(0, 5).Select(i => Child(view.transform, "Item" + i).AddComponent<Image>()).ToList();
                Engine.FillUnsetReferences(view.gameObject, runtime);
                hero.slots.Add(view);
            }
            var win = ui.gameWinView;
            (win.bannerAnimations, win.starAnimations, win.rewardAnimations, win.boxAnimations, win.bottomPanelAnimations) = (Animators(win, 1), Animators(win, 4), Animators(win, 1), Animators(win, 2), Animators(win, 1));
            // The chest image animates on its own 0.2 s step, apart from the grouped ones.
            Animator(win.chestImage.gameObject);
            // Plays the win view's player sprite at an animation speed of 0.1.
            var player = win.playerSprite.gameObject.AddComponent<Bomberman.UI.UIPlayerAnimation2>();
            (player.player, player.animationSpeed) = (win.playerSprite, 0.1f);
            var lost = ui.gameLostView;
            (lost.bannerAnimations, lost.rewardAnimations, lost.boxAnimations, lost.bottomPanelAnimations) = (Animators(lost, 1), Animators(lost, 1), Animators(lost, 1), Animators(lost, 1));
            Animator(lost.heroImage.gameObject);
            // Yields "Zone 1" through "Zone 15", matching the fifteen pages built below.
            ui.zoneGamePlayView.zoneNames = Enumerable.Range(1, 15).Select(i => "Zone " + i).ToList();
            // Zone selection: a page a zone (a frame with its button, where the current-zone mark sits; the skulls it needs) and its tiles.
            var zones = ui.zoneSelectionView;
            // Fifteen configs, one per zone page, each with blank sprites for ground, brick and
            // wall.
            zones.zoneItemViewConfigs = Enumerable.Range(0, 15).Select(i => new Bomberman.UI.ZoneItemViewConfig { background = new Sprite(), breakableWall = new Sprite(), unBreakableWall = new Sprite() }).ToList();
            // The pages sit under a Content RectTransform inside the scroll snap's object.
            var pages = Child(zones.hScrollSnap.transform, "Content").AddComponent<RectTransform>();
            for (int i = 0; i < 15; i++)
            {
                // Pages are named from 1 while zoneType counts from 0, so page "Zone1" holds
                // (ZoneType)0.
                var page = Child(pages, "Zone" + (i + 1));
                Child(Child(page.transform, "Frame").transform, "Button").AddComponent<Button>();
                var zone = page.AddComponent<Bomberman.UI.ZoneItemView>();
                (zone.zoneType, zone.requiredSkullsForZoneText) = ((ZoneType)i, Child(Child(page.transform, "Required").transform, "Text").AddComponent<Text>());
                // Fills the page's remaining references after zoneType and the skull text are set.
                Engine.FillUnsetReferences(page, runtime);
            }
            // Home's zone picture: its tiles and the idle pulse that the zone-up turns off.
            var home = ui.mainView.homeView;
            home.zoneRectTransform.gameObject.AddComponent<Bomberman.UI.ScaleAnimation1>();
            (home.zoneBGTileImages, home.zoneBreakableTileImages, home.zoneUnbreakableTileImages) = (Tiles(home.zoneRectTransform, "Ground"), Tiles(home.zoneRectTransform, "Brick"), Tiles(home.zoneRectTransform, "Wall"));
            Get<SoundManager>().starChimsClips = new[] { new AudioClip(), new AudioClip(), new AudioClip() }; // a chime a star
            // Nine blank coin counter sprites.
            game.coinCounterSprites = Enumerable.Range(0, 9).Select(i => new Sprite()).ToList();
            // One white 8×8 sprite per Power value.
            game.powerSprites = Enum.GetValues(typeof(Power)).Cast<Power>().Select(p => new PowerSprite { power = p, sprite = Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), Vector2.zero), powerColor = Color.white }).ToList();
            // One config per PlayerType with a single blank sprite per side. Only leftScale flips
            // x, to -1.
            Get<AnimationManager>().playerAnimations = Enum.GetValues(typeof(PlayerType)).Cast<PlayerType>().Select(t => new PlayerAnimationConfig
            {
                playerType = t, forwardSidesSprites = new() { new Sprite() }, backSidesSprites = new() { new Sprite() }, leftSideSprites = new() { new Sprite() },
                rightSideSprites = new() { new Sprite() }, forwardScale = Vector3.one, backScale = Vector3.one, leftScale = new Vector3(-1, 1, 1), rightScale = Vector3.one,
            }).ToList();
            return;
        }

        game.IsPlayAsGuest = true; // the older menu's backend player until its start screen signs in
        // Space is the interact key of the standalone input added to InputManager's object.
        Get<InputManager>().gameObject.AddComponent<StandaloneInput>().interactKey = KeyCode.Space;
        // The flame is a 6-unit trigger on layer 0, so bombers' masks ignore it while its box
        // still registers overlaps.
        var flame = Part("BlastParticles", "BlastParticle", 0, 6, true, typeof(BlastParticles));
        // The flame's collider is the box that Shape just added.
        flame.GetComponent<BlastParticles>().blastCollider = flame.GetComponent<BoxCollider2D>();
        // The pool's name matches the flame's name and tag, "BlastParticle".
        var pool = Child(game.transform, "BlastParticle").AddComponent<SpawnPool>();
        pool.poolName = "BlastParticle";
        pool.prefabs.Add(flame.transform);

        // The bomb is a solid (non-trigger) 6-unit box on BombLayer, and bombMask 1024 selects it.
        var bomb = Part("Bomb", "Bomb", BombLayer, 6, false, typeof(PhotonBomb));
        bomb.GetComponent<PhotonBomb>().blastParticle = flame.transform;
        // Both bombers share the same bomb prefab. The AI one differs only by the extra
        // BomberManAI component.
        game.bomberMan = Bomber("BomberMan", bomb);
        game.bomberManAI = Bomber("BomberManAI", bomb, typeof(BomberManAI));

        // The brick fills its whole 8-unit cell and is solid, on BrickLayer.
        var brick = Part("DynamicWall", "DynamicWall", BrickLayer, 8, false, typeof(DynamicWall));
        var wall = brick.GetComponent<DynamicWall>();
        (wall.thisSpriteRenderer, wall.thisCollider, wall.wallColor) = (brick.GetComponent<SpriteRenderer>(), brick.GetComponent<BoxCollider2D>(), new[] { Color.white }.ToList());
        grid.dynamicWall = Done(brick);
        // A full-cell solid wall on WallLayer.
        grid.staticWall = Done(Part("StaticWall", "StaticWall", WallLayer, 8, false));
        // On the wall layer but a 6-unit trigger, so bomber wall rays see it while bodies can
        // overlap it.
        grid.staticKillerWall = Done(Part("StaticKillerWall", "StaticKillerWall", WallLayer, 6, true));
        // Size 0 means no collider at all.
        grid.bombTrajectoryCell = Done(Part("BombTrajectoryCell", "Untagged", 0, 0, false));
        // The crown and homes are live children of the grid, not prefabs. Program.Board marks them
        // C and H.
        grid.gamePlayCrown = Shape(Child(grid.transform, "Crown"), "Crown", 0, 6, true);
        grid.homes = new[] { Shape(Child(grid.transform, "Home0"), "Home", 0, 6, true), Shape(Child(grid.transform, "Home1"), "Home", 0, 6, true) };

        var power = Part("Power", "Power", 0, 6, true, typeof(BomberManPower));
        var pick = power.GetComponent<BomberManPower>();
        pick.spriteRenderer = power.GetComponent<SpriteRenderer>();
        // Three Destroy particle systems. Done later adds their renderers.
        pick.destroyParticles = Enumerable.Range(0, 3).Select(i => Child(power.transform, "Destroy" + i).AddComponent<ParticleSystem>()).ToArray();
        game.power = Done(power);
        game.ghost = Done(Part("Soul", "Soul", 0, 6, true, typeof(Soul)));
        game.coin = Done(Part("Coin", "Coin", 0, 6, true, typeof(BonusCoin)));
        game.collectCoin = Done(Part("CollectCoin", "Untagged", 0, 0, false));
        // CollectCoin holds Panel/Text.
        Child(Child(game.collectCoin.transform, "Panel").transform, "Text").AddComponent<Text>();
        // The Icon goes under CollectCoin's first child by index rather than by name.
        Child(game.collectCoin.transform.GetChild(0), "Icon");
        game.bombBeltPrediction = Done(Part("BombBeltPrediction", "Untagged", 0, 0, false));
        // The flame and bomb are finished last, after the pool and both bombers already hold them.
        Done(flame);
        Done(bomb);
    }

    /// <summary>
    /// A one-element array holding a single Image named after the tile kind.
    /// </summary>
    static Image[] Tiles(Transform parent, string name) => new[] { Child(parent, name).AddComponent<Image>() };

    // The result views' animation steps: each plays for a moment and calls back.
    static UIAnimatorBase[] Animators(Component view, int count) =>
        Enumerable.Range(0, count).Select(i => Animator(Child(view.transform, "Step" + i))).ToArray();

    /// <summary>
    /// Each step is an ImpactUIAnimator lasting 0.2 s, with its other references filled.
    /// </summary>
    static UIAnimatorBase Animator(GameObject go)
    {
        var step = go.AddComponent<ImpactUIAnimator>();
        step.animationTime = 0.2f;
        Engine.FillUnsetReferences(go, runtime);
        return step;
    }

    // A bomber: its box and body, the components it looks up on itself, a name tag child; the bomb it places.
    static GameObject Bomber(string name, GameObject bomb, params Type[] more)
    {
        // A size of 0.75 at scale 8 gives a 6-unit box, the same as the other arena parts. Extra
        // types in `more` are added after the five fixed components.
        var go = Part(name, "BomberMan", ManLayer, 0.75f, false, new[] { typeof(Rigidbody2D), typeof(BomberManAnimationController), typeof(Blink), typeof(DeathFX), typeof(BomberManPhoton) }.Concat(more).ToArray());
        go.transform.localScale = Vector3.one * 8;
        // Kinematic, so forces and collisions do not move the body.
        go.GetComponent<Rigidbody2D>().isKinematic = true;
        var man = go.GetComponent<BomberManPhoton>();
        var sprite = go.GetComponent<SpriteRenderer>();
        man.bomb = bomb;
        man.bomberManAnimationController = go.GetComponent<BomberManAnimationController>();
        // Speed is 0.5 and the ray reaches 8, one cell. The masks work out to wallMask 768 (walls
        // plus bricks), dynamicWallMask 512, bombMask 1024 and mask 1792 (all three layers).
        man.bomberManAnimationController.spriteRenderer = sprite;
        (man.movementSpeed, man.raycastDistance) = (0.5f, 8);
        (man.wallMask, man.dynamicWallMask, man.bombMask, man.mask) = (1 << WallLayer | 1 << BrickLayer, 1 << BrickLayer, 1 << BombLayer, 1 << WallLayer | 1 << BrickLayer | 1 << BombLayer);
        go.GetComponent<Blink>().sr = sprite;
        // Blink shares the body's sprite and starts disabled.
        go.GetComponent<Blink>().enabled = false;
        go.GetComponent<DeathFX>().playerSprite = sprite;
        // Two Death particle systems for DeathFX.
        go.GetComponent<DeathFX>().particles = new[] { Child(go.transform, "Death0").AddComponent<ParticleSystem>(), Child(go.transform, "Death1").AddComponent<ParticleSystem>() };
        man.playerInfo = Child(go.transform, "PlayerInfo").AddComponent<PlayerInfo>();
        return Done(go);
    }

    // An object of the arena with a sprite and, for a size above 0, a box (a trigger where others pass through it).
    static GameObject Part(string name, string tag, int layer, float size, bool trigger, params Type[] parts) =>
        Shape(Engine.Prefab(new GameObject(name)), tag, layer, size, trigger, parts);

    static GameObject Shape(GameObject go, string tag, int layer, float size, bool trigger, params Type[] parts)
    {
        (go.tag, go.layer) = (tag, layer);
        go.AddComponent<SpriteRenderer>();
        // A size of 0 skips the collider, as for BombTrajectoryCell, CollectCoin and
        // BombBeltPrediction.
        if (size > 0)
        {
            var box = go.AddComponent<BoxCollider2D>();
            (box.size, box.isTrigger) = (Vector2.one * size, trigger);
        }
        // Extra components are added after the sprite renderer and box.
        foreach (var t in parts)
            go.AddComponent(t);
        return go;
    }

    // Fills what is left blank; particle systems get the renderer that the code asks them for.
    static GameObject Done(GameObject go)
    {
        Engine.FillUnsetReferences(go, runtime);
        // Passing true includes inactive children. A particle system without a Renderer gets a
        // ParticleSystemRenderer.
        foreach (var ps in go.GetComponentsInChildren<ParticleSystem>(true).Where(p => p.GetComponent<Renderer>() == null))
            ps.gameObject.AddComponent<ParticleSystemRenderer>();
        return Engine.Prefab(go);
    }
}
