/*
 * Looks up which VFX component type goes with a PlayerType. Several player types share one effect
 * class, for example BLACK_OUT and SCREEN_BLINK both map to ScreenBlinkVFX.
 */
using System.Collections.Generic;
using UnityEngine;
using Bomberman.VFX;

namespace Bomberman.VFX
{
    public class VFXFactory
    {

        /// <summary>
        /// Holds one entry per listed PlayerType. The bullet and reverse types reuse other effects:
        /// BRICK_BULLET gets StarVFX, BOMB_BULLET gets ShieldVFX and REVERSE_SPECIAL gets
        /// WallPassVFX.
        /// </summary>
        public static Dictionary<PlayerType, System.Type> vfxTypes = new Dictionary<PlayerType, System.Type>
        {
            {PlayerType.SUPER_FLAME, typeof(SuperFlameVFX) },
            {PlayerType.UNLIMITED_BOMB, typeof(SuperBombVFX) },
            {PlayerType.SUPER_SPEED, typeof(SuperSpeedVFX) },
            {PlayerType.FIRE_MEN, typeof(FiremanVFX) },
            {PlayerType.ICE_MEN, typeof(IcemanVFX) },
            {PlayerType.WALL_PASS,typeof( WallPassVFX)},
            {PlayerType.STAR, typeof(StarVFX) },
            {PlayerType.SLOW_MOTION, typeof(SlowMotionVFX) },
            {PlayerType.BLACK_OUT, typeof(ScreenBlinkVFX) },
            {PlayerType.SCREEN_BLINK, typeof(ScreenBlinkVFX) },
            {PlayerType.BIG_BOMB, typeof(BigBombVFX) },
            {PlayerType.HAMMER_HEAD, typeof(HammerHandVFX) },
            {PlayerType.SHIELD, typeof(ShieldVFX) },
            {PlayerType.BOMB_BELT, typeof(BombBeltVFX) },
            {PlayerType.EARTHQUAKE, typeof(EarthquakeVFX) },
            {PlayerType.MAGNET, typeof(PowerMagnetVFX) },
            {PlayerType.POWER_STEALER, typeof(FiremanVFX) },
            { PlayerType.BRICK_PLACER, typeof(WallPlacerVFX) },

            { PlayerType.BRICK_BULLET, typeof(StarVFX) },
            { PlayerType.BOMB_BULLET, typeof(ShieldVFX) },
            { PlayerType.PLAYER_BULLET, typeof(SlowMotionVFX) },
            { PlayerType.LASER, typeof(LaserVFX) },
            { PlayerType.REVERSE_SPECIAL, typeof(WallPassVFX ) }
        };

        /// <summary>
        /// Returns null for any PlayerType without an entry, so callers must check the result
        /// before using it. The ContainsKey test avoids the KeyNotFoundException that the indexer
        /// throws for a missing key.
        /// </summary>
        public static System.Type GetVFX(PlayerType type)
        {
            if (vfxTypes.ContainsKey(type))
                return vfxTypes[type];

            return null;
        }
    }
}
