using System;
using UnityEngine;

namespace Bomberman.UI
{
    // The tiles that show a zone: its background, brick and static wall.
    [Serializable]
    public class ZoneItemViewConfig
    {
        public Sprite background;
        public Sprite breakableWall;
        public Sprite unBreakableWall;
    }
}
