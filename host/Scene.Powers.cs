// The scene's part for the hero special powers and the tutorial: power configs, the mix-power prefabs, the VFX
// assets that the Bomberman.VFX classes load from Resources (blank particle prefabs), the training level.
using System;
using System.Collections.Generic;
using System.Linq;
using Bomberman.VFX;
using UnityEngine;

public static partial class Scene
{
    static partial void Powers(bool filled)
    {
        if (!filled)
            return;
        var game = Get<GameManager>();
        game.specialPowerConfigs = Enumerable.Range((int)PlayerType.SUPER_FLAME, 24).Select(i => (PlayerType)i).Select(t => new SpecialPowerConfigs
        {
            specialPower = t, powerName = t.ToString(), powerTime = 10,
            powerStrength = t == PlayerType.SLOW_MOTION || t == PlayerType.HAMMER_HEAD ? 0.5f : t == PlayerType.STAR || t == PlayerType.WALL_PASS ? 10 : 2,
        }).ToList();

        // By the index the code instantiates: 0 max flame, 1 max bomb, 2 max speed, 3 fire man, 4 ice man, 5 wall pass,
        // 16 power stealer (the others are read by nothing). The fire, ice and stealer fields reach the cells around.
        game.mixPowers = Enumerable.Range(0, 17).Select(i => Prefab("MixPower" + i)).ToArray();
        foreach (var (i, tag) in new[] { (3, "FireMan"), (4, "IceMan"), (16, "PowerStealer") })
        {
            game.mixPowers[i].tag = tag;
            var field = game.mixPowers[i].AddComponent<BoxCollider2D>();
            field.isTrigger = true;
            field.size = Vector2.one * 2.5f;
        }

        // What the bullet powers fire (crossing a cell each eachCellTime) and the stealer shows, on both bombers.
        var (brick, bomb, shot) = (Bullet(typeof(Brick_Bullet)), Bullet(typeof(Bomb_Bullet)), Bullet(typeof(Player_Bullet)));
        brick.GetComponent<Brick_Bullet>().speed = bomb.GetComponent<Bomb_Bullet>().speed = shot.GetComponent<Player_Bullet>().speed = 8 / 0.16f;
        foreach (var man in new[] { game.bomberMan, game.bomberManAI }.Select(b => b.GetComponent<BomberManPhoton>()))
            (man.brickBullet, man.bombBullet, man.playerBullet, man.laserBullet, man.powerStealFX) = (brick, bomb, shot, Prefab("LaserBullet", typeof(Laser_Bullet)), new[] { Prefab("PowerStealFX") });

        foreach (var name in new[] { "PowerDestroy", "SuperFlame", "BombBelt", "Fireman2", "Iceman", "Laser", "MagneticField", "ScreenBlink", "Shield", "SlowMotion", "Super Speed", "Wall PassAI", "Wall Pass", "WallPlacer" })
            Particles(name);
        Particles("HammerHand", typeof(HammerHandParticleConfig))[0].GetComponent<HammerHandParticleConfig>().lrupHammerObjects =
            Enumerable.Range(0, 4).Select(i => new EachSideHammerConfig { scaling = Vector3.one }).ToArray();
        foreach (var name in new[] { "BigBomb", "Star", "SuperBomb" })
        {
            var vfx = ScriptableObject.CreateInstance<ObjectVFX>();
            vfx.vfxObject = new VFXObject { gameObjects = new List<GameObject> { Fx(name) } };
            Engine.Asset(name, vfx);
        }
        var quake = ScriptableObject.CreateInstance<SpriteVFX>();
        quake.spriteObject = new SpriteObject { forwardSprites = new List<Sprite> { new Sprite() }, backSprites = new List<Sprite> { new Sprite() }, leftRightSprites = new List<Sprite> { new Sprite() } };
        Engine.Asset("Earthquake", quake);

        // The tutorial: no AI (the kill target keeps the level running); with its seed the target cell (3, 3) is free, reached
        // from the corner by (3, 2), and has a brick on each other side, each hiding a pick-up.
        Get<LevelManager>().trainingLevel = new LevelConfig
        {
            killNoOfOpponents = 1, aiConfigs = new List<AIConfig>(),
            gridConfigs = new GridConfig { rows = 7, columns = 13, dynamicWallPercentages = 41, powerUpsPercentages = 100,
                multiplePowers = new List<Power> { Power.EXTRA_BOMB, Power.POWER_SIZE, Power.SPEED_UP }, specialPowers = new List<Power>() },
        };
    }

    // A bullet: a trigger box of 6 units in an 8-unit cell.
    static GameObject Bullet(Type type)
    {
        var go = Prefab(type.Name, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(BoxCollider2D), type);
        (go.GetComponent<Rigidbody2D>().isKinematic, go.GetComponent<BoxCollider2D>().isTrigger, go.GetComponent<BoxCollider2D>().size) = (true, true, Vector2.one * 6);
        return go;
    }

    // A ParticleVFX asset of two blank particle prefabs (laser and wall pass use the second).
    static GameObject[] Particles(string name, params Type[] parts)
    {
        var vfx = ScriptableObject.CreateInstance<ParticleVFX>();
        vfx.particleObjects = Enumerable.Range(0, 2).Select(i => new ParticleObject { particlePrefab = Fx(name, parts), playbackSpeed = 1 }).ToArray();
        Engine.Asset(name, vfx);
        return vfx.particleObjects.Select(p => p.particlePrefab).ToArray();
    }

    // A blank effect: a particle system with two child systems (the VFX classes look up children 0 and 1).
    static GameObject Fx(string name, params Type[] parts)
    {
        var go = Prefab(name, new[] { typeof(ParticleSystem), typeof(ParticleSystemRenderer), typeof(SpriteRenderer) }.Concat(parts).ToArray());
        for (int i = 0; i < 2; i++)
            Child(go.transform, name + i).AddComponent<ParticleSystem>();
        return Engine.Prefab(go);
    }
}
