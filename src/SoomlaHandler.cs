/*
 * Runs in-app purchases through Soomla. BManStoreAsset declares the store catalogue. IAPManager
 * initializes SoomlaStore with that catalogue one second after the first instance awakes. It buys
 * items by mapping a game-side IAPProduct to a store product ID, and turns store callbacks into
 * its own OnPurchaseSuccess and OnPurchaseCancel events. Success comes from onItemPurchased for an
 * item whose ID is in products. Cancel comes from an unlisted product or a market-side cancel.
 * Most other store events are only logged.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Soomla;
using Soomla.Store;

using Random = UnityEngine.Random;

/// <summary>
/// Catalogue handed to SoomlaStore.Initialize: seven single-use goods, with no currencies, currency
/// packs or categories.
/// </summary>
public class BManStoreAsset : IStoreAssets {
    /// <summary>
    /// Each good uses the same string as both its item ID and its market product ID, priced at
    /// 0.99. The six soul entries share the name "Soul" and differ only by ID.
    /// </summary>
    public static VirtualGood VG_PRODUCT_1 = new SingleUseVG("Soul", "Soul", "souls_1", new PurchaseWithMarket("souls_1", 0.99));
    public static VirtualGood VG_PRODUCT_2 = new SingleUseVG("Soul", "Soul", "souls_2", new PurchaseWithMarket("souls_2", 0.99));
    public static VirtualGood VG_PRODUCT_3 = new SingleUseVG("Soul", "Soul", "souls_3", new PurchaseWithMarket("souls_3", 0.99));
    public static VirtualGood VG_PRODUCT_4 = new SingleUseVG("Soul", "Soul", "souls_4", new PurchaseWithMarket("souls_4", 0.99));
    public static VirtualGood VG_PRODUCT_5 = new SingleUseVG("Soul", "Soul", "souls_5", new PurchaseWithMarket("souls_5", 0.99));
    public static VirtualGood VG_PRODUCT_6 = new SingleUseVG("Soul", "Soul", "souls_6", new PurchaseWithMarket("souls_6", 0.99));
    public static VirtualGood VG_PRODUCT_7 = new SingleUseVG("Skip Level", "Skip Level", "skip_level", new PurchaseWithMarket("skip_level", 0.99));

    public int GetVersion() {
        return 1;
    }

    public VirtualCurrency[] GetCurrencies() {
        return new VirtualCurrency[]{
        };
    }

    /// <summary>
    /// A good left out of this array is not part of the catalogue given to the store.
    /// </summary>
    public VirtualGood[] GetGoods() {
        return new VirtualGood[]{VG_PRODUCT_1, VG_PRODUCT_2, VG_PRODUCT_3, VG_PRODUCT_4, VG_PRODUCT_5, VG_PRODUCT_6, VG_PRODUCT_7};
    }

    public VirtualCurrencyPack[] GetCurrencyPacks() {
        return new VirtualCurrencyPack[] {
        };
    }

    public VirtualCategory[] GetCategories() {
        return new VirtualCategory[] { };
    }
}


public class IAPManager : MonoBehaviour
{
    public delegate void PurchaseSuccess(IAPProduct iapProduct);
    public delegate void PurchaseCancel();
    public static IAPManager Instance;
    /// <summary>
    /// Used as a lookup in both directions: PurchaseItem searches it by iapProduct and
    /// onItemPurchased by productId. Only the first match counts in either direction.
    /// </summary>
    public List<ProductAndId> products;
    public static event PurchaseSuccess OnPurchaseSuccess;
    public static event PurchaseCancel OnPurchaseCancel;

    public void RaisePurchaseSuccess(IAPProduct iapProduct)
    {
        if (OnPurchaseSuccess != null)
        {
            OnPurchaseSuccess(iapProduct);
        }
    }

    public void RaisePurchaseCancel()
    {
        if (OnPurchaseCancel != null)
        {
            OnPurchaseCancel();
        }
    }

    void Awake()
    {
        // Only the first instance claims Instance and starts initialization. Later instances skip
        // both, though their OnEnable still subscribes their handlers to StoreEvents.
        if (Instance == null)
        {
            Instance = this;
            StartCoroutine(DoIniteSoomla());
        }
    }

    private System.Collections.IEnumerator DoIniteSoomla()
    {
        // WaitForSeconds counts scaled time, so a timeScale of 0 postpones store initialization.
        yield return new WaitForSeconds(1f);
        Init();
    }

    void Init()
    {
        Debug.Log("InitializeSoomla");
        SoomlaStore.Initialize(new BManStoreAsset());
    }

    /// <summary>
    /// Subscribes the handlers below to StoreEvents. OnDisable removes the same set, so the two
    /// lists must change together.
    /// </summary>
    void OnEnable()
    {
        //Product-Related Events
        StoreEvents.OnMarketPurchase += onMarketPurchase;
        StoreEvents.OnMarketRefund += onMarketRefund;
        StoreEvents.OnItemPurchased += onItemPurchased;
        StoreEvents.OnGoodEquipped += onGoodEquipped;
        StoreEvents.OnGoodUnEquipped += onGoodUnequipped;
        StoreEvents.OnGoodUpgrade += onGoodUpgrade;

        //Store Controller Events
        StoreEvents.OnBillingSupported += onBillingSupported;
        StoreEvents.OnBillingNotSupported += onBillingNotSupported;
        StoreEvents.OnMarketPurchaseStarted += onMarketPurchaseStarted;
        StoreEvents.OnItemPurchaseStarted += onItemPurchaseStarted;
        StoreEvents.OnCurrencyBalanceChanged += onCurrencyBalanceChanged;
        StoreEvents.OnGoodBalanceChanged += onGoodBalanceChanged;
        StoreEvents.OnMarketPurchaseCancelled += onMarketPurchaseCancelled;
        StoreEvents.OnMarketPurchaseDeferred += onMarketPurchaseDeferred;
        StoreEvents.OnRestoreTransactionsStarted += onRestoreTransactionsStarted;
        StoreEvents.OnRestoreTransactionsFinished += onRestoreTransactionsFinished;
        StoreEvents.OnSoomlaStoreInitialized += onSoomlaStoreInitialized;
        StoreEvents.OnUnexpectedStoreError += onUnexpectedStoreError;
        StoreEvents.OnVerificationStarted += onVerificationStarted;

        //Billing-Service Events
        StoreEvents.OnIabServiceStarted += onIabServiceStarted;
        StoreEvents.OnIabServiceStopped += onIabServiceStopped;
    }

    void OnDisable()
    {
        StoreEvents.OnMarketPurchase -= onMarketPurchase;
        StoreEvents.OnMarketRefund -= onMarketRefund;
        StoreEvents.OnItemPurchased -= onItemPurchased;
        StoreEvents.OnGoodEquipped -= onGoodEquipped;
        StoreEvents.OnGoodUnEquipped -= onGoodUnequipped;
        StoreEvents.OnGoodUpgrade -= onGoodUpgrade;

        //Store Controller Events
        StoreEvents.OnBillingSupported -= onBillingSupported;
        StoreEvents.OnBillingNotSupported -= onBillingNotSupported;
        StoreEvents.OnMarketPurchaseStarted -= onMarketPurchaseStarted;
        StoreEvents.OnItemPurchaseStarted -= onItemPurchaseStarted;
        StoreEvents.OnCurrencyBalanceChanged -= onCurrencyBalanceChanged;
        StoreEvents.OnGoodBalanceChanged -= onGoodBalanceChanged;
        StoreEvents.OnMarketPurchaseCancelled -= onMarketPurchaseCancelled;
        StoreEvents.OnMarketPurchaseDeferred -= onMarketPurchaseDeferred;
        StoreEvents.OnRestoreTransactionsStarted -= onRestoreTransactionsStarted;
        StoreEvents.OnRestoreTransactionsFinished -= onRestoreTransactionsFinished;
        StoreEvents.OnSoomlaStoreInitialized -= onSoomlaStoreInitialized;
        StoreEvents.OnUnexpectedStoreError -= onUnexpectedStoreError;
        StoreEvents.OnVerificationStarted -= onVerificationStarted;

        //Billing-Service Events
        StoreEvents.OnIabServiceStarted -= onIabServiceStarted;
        StoreEvents.OnIabServiceStopped -= onIabServiceStopped;
    }

    public void PurchaseItem(IAPProduct iapProduct)
    {
        // List.Find returns null when no entry matches. That case becomes an immediate
        // OnPurchaseCancel instead of a store call.
        var productAndId = products.Find( x => x.iapProduct == iapProduct);
        if (productAndId != null )
        {
            // Success is not raised here; it is raised later when the store fires onItemPurchased.
            StoreInventory.BuyItem(productAndId.productId);
        }
        else
        {
            RaisePurchaseCancel();
        }        
    }

    private System.Collections.IEnumerator Fake(IAPProduct iapProduct)
    {
        // Waits in real-time seconds, so it completes even while timeScale is 0, then reports
        // success for the given product.
        yield return new WaitForSecondsRealtime(5f);
        RaisePurchaseSuccess(iapProduct);
    }

    /// <summary>
    /// This handler and the other logging-only handlers only write to the log. Only onItemPurchased
    /// and onMarketPurchaseCancelled raise this class's events.
    /// </summary>
    public void onUnexpectedStoreError(int errorCode) {
        Debug.Log("StoreEvent : onUnexpectedStoreError");
    }

    public void onMarketPurchase(Soomla.Store.PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra) {
        Debug.Log("StoreEvent : onMarketPurchase");
    }

    public void onMarketRefund(PurchasableVirtualItem pvi) {
        Debug.Log("StoreEvent : onMarketRefund");
    }

    public void onItemPurchased(PurchasableVirtualItem pvi, string payload) {
        Debug.Log("StoreEvent : onItemPurchased");
        // Maps the store item ID back to an IAPProduct through products; the first entry with that
        // ID decides which product is reported.
        RaisePurchaseSuccess(products.Find(x => x.productId == pvi.ItemId).iapProduct);
    }

    public void onGoodEquipped(EquippableVG good) {
        Debug.Log("StoreEvent : onGoodEquipped");
    }

    public void onGoodUnequipped(EquippableVG good) {
        Debug.Log("StoreEvent : onGoodUnequipped");
    }

    public void onGoodUpgrade(VirtualGood good, UpgradeVG currentUpgrade) {
        Debug.Log("StoreEvent : onGoodUpgrade");
    }

    public void onBillingSupported() {
        Debug.Log("StoreEvent : onBillingSupported");
    }

    public void onBillingNotSupported() {
        Debug.Log("StoreEvent : onBillingNotSupported");
    }

    public void onMarketPurchaseStarted(PurchasableVirtualItem pvi) {
        Debug.Log("StoreEvent : onMarketPurchaseStarted");
    }

    public void onItemPurchaseStarted(PurchasableVirtualItem pvi) {
        Debug.Log("StoreEvent : onItemPurchaseStarted");
    }

    public void onMarketPurchaseCancelled(PurchasableVirtualItem pvi) {
        Debug.Log("StoreEvent : onMarketPurchaseCancelled");
        // A market cancel raises the same OnPurchaseCancel used for unknown products, so listeners
        // cannot tell the two cases apart.
        RaisePurchaseCancel();
    }

    public void onMarketPurchaseDeferred(PurchasableVirtualItem pvi, string payload) {
        // A deferred purchase raises neither success nor cancel.
        Debug.Log("StoreEvent : onMarketPurchaseDeferred");
    }

    public void onCurrencyBalanceChanged(VirtualCurrency virtualCurrency, int balance, int amountAdded) {
        Debug.Log("StoreEvent : onCurrencyBalanceChanged");
    }

    public void onGoodBalanceChanged(VirtualGood good, int balance, int amountAdded) {
        Debug.Log("StoreEvent : onGoodBalanceChanged");
    }

    public void onRestoreTransactionsStarted() {
        Debug.Log("StoreEvent : onRestoreTransactionsStarted");
    }

    public void onRestoreTransactionsFinished(bool success) {
        Debug.Log("StoreEvent : onRestoreTransactionsFinished");
    }

    public void onVerificationStarted(PurchasableVirtualItem pvi) {
        Debug.Log("StoreEvent : onVerificationStarted");
    }

    public void onSoomlaStoreInitialized() {
        Debug.Log("StoreEvent : onSoomlaStoreInitialized");
    }

    public void onIabServiceStarted() {
        Debug.Log("StoreEvent : onIabServiceStarted");
    }

    public void onIabServiceStopped() {
        Debug.Log("StoreEvent : onIabServiceStopped");
    }
}
