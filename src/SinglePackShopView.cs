/*
 * An empty view type that only inherits BaseView's show and hide.
 */
using UnityEngine;

public class SinglePackShopView :BaseView 
{
}
