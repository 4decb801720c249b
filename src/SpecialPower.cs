/*
 * Maps each special power type to the component class that implements it and attaches that
 * component to a bomber on request. AddPower disposes any running instance of the same power, adds
 * a fresh component and wires the bomber and type into it. It then calls Initialize and Activate
 * in that order. The instance is published statically in Awake.
 */
using Bomberman.VFX;
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpecialPower : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; if several instances exist, the last one to wake wins.
    /// </summary>
    public static SpecialPower Instance;

    /// <summary>
    /// Filled by InitializeSpecialPowers with 24 entries.
    /// </summary>
    public Dictionary<PlayerType, Type> specialPowers = new Dictionary<PlayerType, Type>();

    private void Awake()
    {
        Instance = this;
        InitializeSpecialPowers();
    }

    public void AddPower(BomberManPhoton bMan, PlayerType pType, float powerTime, float powerStrength)
    {
        // Types without an entry are ignored, so nothing is added.
        if (specialPowers.ContainsKey(pType) )
        {
            // GetComponent returns the first component of that type, or null if there is none.
            IPower power = ((IPower)bMan.GetComponent(specialPowers[pType]));
            if (power != null )
            {
                // Disposing the old instance first ends its effect before a fresh one restarts
                // with the new time and strength.
                power.Dispose();
            }

            IPower specialPower = (IPower)bMan.gameObject.AddComponent(specialPowers[pType]);
            // The bomber and type must be set before Initialize and Activate, which read
            // BomberMan.
            specialPower.BomberMan = bMan;
            specialPower.SpecialPowerType = pType;
            specialPower.Initialize();
            Debug.Log(powerTime);
            specialPower.Activate(powerTime, powerStrength);
        }
    }

    void InitializeSpecialPowers()
    {
        // Add throws on a repeated key, so each PlayerType may appear only once below.
        specialPowers = new Dictionary<PlayerType, Type>();
        specialPowers.Add(PlayerType.SUPER_FLAME, typeof(SuperFlame));
        specialPowers.Add(PlayerType.UNLIMITED_BOMB, typeof(UnlimitedBombs));
        specialPowers.Add(PlayerType.SUPER_SPEED, typeof(SuperSpeed));
        specialPowers.Add(PlayerType.FIRE_MEN, typeof(FireMan));
        specialPowers.Add(PlayerType.ICE_MEN, typeof(IceMan));
        specialPowers.Add(PlayerType.WALL_PASS, typeof(WallPass));
        specialPowers.Add(PlayerType.STAR, typeof(StarPower));
        specialPowers.Add(PlayerType.SLOW_MOTION, typeof(SlawMotion));
        specialPowers.Add(PlayerType.BLACK_OUT, typeof(BlackOut));
        specialPowers.Add(PlayerType.SCREEN_BLINK, typeof(ScreenBlink));
        specialPowers.Add(PlayerType.BIG_BOMB, typeof(BigBomb));
        specialPowers.Add(PlayerType.HAMMER_HEAD, typeof(HammerHead));
        specialPowers.Add(PlayerType.UNIVERSAL_BOMB, typeof(UniversalBomb));
        specialPowers.Add(PlayerType.SHIELD, typeof(ShieldPower));
        specialPowers.Add(PlayerType.BOMB_BELT, typeof(BombBelt));
        specialPowers.Add(PlayerType.EARTHQUAKE, typeof(EarthQuake));
        specialPowers.Add(PlayerType.MAGNET, typeof(PowerMagnet));
        specialPowers.Add(PlayerType.POWER_STEALER, typeof(PowerStealer));
        specialPowers.Add(PlayerType.BRICK_PLACER, typeof(BrickPlacer));
        specialPowers.Add(PlayerType.BRICK_BULLET, typeof(BrickBullet));
        specialPowers.Add(PlayerType.BOMB_BULLET, typeof(BombBullet));
        specialPowers.Add(PlayerType.PLAYER_BULLET, typeof(PlayerBullet));
        specialPowers.Add(PlayerType.LASER, typeof(Laser));
        specialPowers.Add(PlayerType.REVERSE_SPECIAL, typeof(ReverseSpecial));
    }
}
