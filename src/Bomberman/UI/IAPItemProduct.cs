using System;

namespace Bomberman.UI
{
    // The store product sold by a shop tile, by the tile's item id.
    [Serializable]
    public class IAPItemProduct
    {
        public int itemId;
        public IAPProduct iapProduct;
    }
}
