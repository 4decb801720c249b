/*
 * Defines a sprite-based effect asset, created from the VFX/Sprite VFX menu, holding forward, back
 * and left-right sprite lists plus an audio clip.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Bomberman.VFX
{
    [CreateAssetMenu(menuName = "VFX/Sprite VFX")]
    public class SpriteVFX : ScriptableObject
    {
        public SpriteObject spriteObject;
    }

    [System.Serializable]
    public class SpriteObject {
        public List<Sprite> forwardSprites;
        public List<Sprite> backSprites;
        public List<Sprite> leftRightSprites;
        public AudioClip vfXAudioClip;
    }

}
