// Stand-in for the Soomla store SDK (Soomla, Soomla.Store): billing answers unpaid, so a market purchase is cancelled; only tests may set TestMarketAnswersPaid.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Soomla
{
    // Imported by SoomlaHandler only; a type makes the namespace exist for callers of this library.
    internal static class SoomlaNamespace { }
}

namespace Soomla.Store
{
    public interface IStoreAssets
    {
        VirtualGood[] GetGoods();
    }

    public abstract class PurchaseType { }

    public class PurchaseWithMarket : PurchaseType
    {
        /// <summary>
        /// Drops productId and price, whereas Soomla's PurchaseWithMarket keeps them as the item's
        /// market product and price.
        /// </summary>
        public PurchaseWithMarket(string productId, double price)
        {
        }
    }

    public class PurchasableVirtualItem
    {
        public string ItemId;
    }

    public class VirtualGood : PurchasableVirtualItem { }
    public class EquippableVG : VirtualGood { }
    public class UpgradeVG : VirtualGood { }
    public class VirtualCurrency : PurchasableVirtualItem { }
    public class VirtualCurrencyPack : PurchasableVirtualItem { }
    public class VirtualCategory { }

    public class SingleUseVG : VirtualGood
    {
        /// <summary>
        /// Keeps only itemId, whereas Soomla's SingleUseVG also stores the name, description and
        /// purchase type passed to it.
        /// </summary>
        public SingleUseVG(string name, string description, string itemId, PurchaseType purchaseType)
        {
            ItemId = itemId;
        }
    }

    public static class SoomlaStore
    {
        // Set only by tests: the market then answers paid. Default false: every market purchase is cancelled.
        public static bool TestMarketAnswersPaid;
        internal static IStoreAssets Assets;

        public static void Initialize(IStoreAssets storeAssets)
        {
            Assets = storeAssets;
            Engine.Post(() => StoreEvents.OnSoomlaStoreInitialized?.Invoke());
        }
    }

    public static class StoreInventory
    {
        public static void BuyItem(string itemId)
        {
            PurchasableVirtualItem item = SoomlaStore.Assets == null ? null : SoomlaStore.Assets.GetGoods().FirstOrDefault(g => g.ItemId == itemId);
            if (item == null)
            {
                throw new InvalidOperationException("No store item with id " + itemId + " (store not initialized or item not listed)");
            }
            StoreEvents.OnMarketPurchaseStarted?.Invoke(item);
            Engine.Post(() =>
            {
                if (!SoomlaStore.TestMarketAnswersPaid)
                {
                    StoreEvents.OnMarketPurchaseCancelled?.Invoke(item);
                    return;
                }
                StoreEvents.OnMarketPurchase?.Invoke(item, "", new Dictionary<string, string>());
                StoreEvents.OnItemPurchased?.Invoke(item, "");
            });
        }
    }

    public static class StoreEvents
    {
        public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
        public static Action<PurchasableVirtualItem> OnMarketRefund, OnMarketPurchaseStarted, OnItemPurchaseStarted, OnMarketPurchaseCancelled, OnVerificationStarted;
        public static Action<PurchasableVirtualItem, string> OnItemPurchased, OnMarketPurchaseDeferred;
        public static Action<EquippableVG> OnGoodEquipped, OnGoodUnEquipped;
        public static Action<VirtualGood, UpgradeVG> OnGoodUpgrade;
        public static Action OnBillingSupported, OnBillingNotSupported, OnRestoreTransactionsStarted, OnSoomlaStoreInitialized, OnIabServiceStarted, OnIabServiceStopped;
        public static Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged;
        public static Action<VirtualGood, int, int> OnGoodBalanceChanged;
        public static Action<bool> OnRestoreTransactionsFinished;
        public static Action<int> OnUnexpectedStoreError;
    }
}
