/*
 * Pairs a game product with its id in the store.
 */
using System;

[Serializable]
public class ProductAndId
{
    public IAPProduct iapProduct;
    public string productId;
}
