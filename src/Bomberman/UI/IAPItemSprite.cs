using System;
using UnityEngine;

namespace Bomberman.UI
{
    // The picture of a shop tile, by the tile's item id.
    [Serializable]
    public class IAPItemSprite
    {
        public int itemId;
        public Sprite itemSprite;
    }
}
