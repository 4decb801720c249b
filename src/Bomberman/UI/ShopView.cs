/*
 * Builds the three shop sections (chests, souls, coins) from GlobalConfig's IAP lists when
 * FirebaseManager reports zone data. Each entry becomes a ShopItemView instance with its own click
 * handler. Souls are bought with real money through IAPManager, whose success and cancel events
 * are handled only while this view is enabled. Coins and chests are paid for with souls after a
 * confirmation dialog. The first time the main view's horizontal snap sits on page 0, the shop
 * scrolls from top to bottom while the tiles animate in, staggered by section.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Bomberman.UI
{
    public class ShopView : BaseView
    {
        public ScrollRectImproved scrollRect;
        public GameObject shopItemPrefab;
        public RectTransform chestShopRectTrans;
        public RectTransform soulsShopRectTrans;
        public RectTransform coinsShopRectTrans;
        /// <summary>
        /// Maps walkthrough progress (0 to 1) onto the value that WalkthroughWholeShop feeds into
        /// Lerp; the default linear curve gives an even scroll speed.
        /// </summary>
        public AnimationCurve walkthroughCurve = AnimationCurve.Linear(0, 0, 1, 1);
        public float walkthroughTime = 2f;
        public Sprite spriteCoinIcon;
        public Sprite spriteSoulIcon;
        public List<IAPItemSprite> soulsSprite;
        public List<IAPItemSprite> coinsSprite;
        public List<IAPItemProduct> soulsProduct;
        public Color colorChest;
        public Color colorSoul;
        public Color colorCoin;
        /// <summary>
        /// Set once the walkthrough starts, so it plays only once for the life of this instance.
        /// </summary>
        private bool isShown;
        ShopItemView shopItemView;

        private List<ShopItemView> soulsItemViews;
        private List<ShopItemView> coinsItemViews;
        private List<ShopItemView> chestsItemViews;

        /// <summary>
        /// The zone-data subscription is made here rather than in OnEnable, so the shop is built
        /// even if the data arrives while the view is disabled.
        /// </summary>
        public override void Awake()
        {
            base.Awake();
            Init();
        }

        public override void Update()
        {
            base.Update();
            if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.A))
            {
            }

            // Checked every frame until the main view's snap scroll lands on page 0 for the first
            // time.
            if (!isShown && UIManager.Instance.mainView.hScrollSnap.CurrentPage == 0)
            {
                isShown = true;
                WalkthroughShop();
            }
        }

        public override void OnEnable()
        {
            base.OnEnable();
            // Purchase results are handled only while this view is enabled; TimeOverView
            // subscribes to the same events.
            IAPManager.OnPurchaseCancel += IAPManager_OnPurchaseCancel;
            IAPManager.OnPurchaseSuccess += IAPManager_OnPurchaseSuccess;
        }

        public override void OnDisable()
        {
            base.OnDisable();
            IAPManager.OnPurchaseCancel -= IAPManager_OnPurchaseCancel;
            IAPManager.OnPurchaseSuccess -= IAPManager_OnPurchaseSuccess;
        }

        private void Init()
        {
            soulsItemViews = new List<ShopItemView>();
            coinsItemViews = new List<ShopItemView>();
            chestsItemViews = new List<ShopItemView>();
            // Each zone-data event calls SetShops and instantiates a full set of tiles.
            FirebaseManager.onZoneDataReceived += FirebaseManager_onZoneDataReceived;
        }

        private void SetShops()
        {
            SetSoulsShop();
            SetCoinsShop();
            SetChestsShop();
        }

        private void SetSoulsShop()
        {
            foreach (var soul in GlobalConfig.Instance.SoulsIAPData)
            {
                // Instantiated under the section's container, and the local position is then reset
                // so the tile sits at the container's origin.
                shopItemView = Instantiate(shopItemPrefab, Vector3.zero, Quaternion.identity, soulsShopRectTrans).GetComponent<ShopItemView>();
                soulsItemViews.Add(shopItemView);
                shopItemView.transform.localPosition = Vector3.zero;

                // Resolved before the lambda, so the click handler captures a fixed IAPProduct; an
                // unmapped ItemID yields IAPProduct.NONE.
                IAPProduct iapProduct = GetSoulProduct(soul.ItemID);
                shopItemView.Init(soul, GetSoulSprite(soul.ItemID), colorSoul, () => OnSoulProductBuy(iapProduct));
            }
        }

        private void SetCoinsShop()
        {
            for (int i = 0; i < GlobalConfig.Instance.CoinsIAPData.Count; i++)
            {
                // coin is declared inside the loop body, so each lambda captures its own entry,
                // not the shared index i.
                IAPData coin = GlobalConfig.Instance.CoinsIAPData[i];
                shopItemView = Instantiate(shopItemPrefab, Vector3.zero, Quaternion.identity, coinsShopRectTrans).GetComponent<ShopItemView>();
                coinsItemViews.Add(shopItemView);
                shopItemView.transform.localPosition = Vector3.zero;

                shopItemView.Init(coin, GetCoinSprite(coin.ItemID), colorCoin, () => OnCoinFromSoulBuy(coin));
            }
        }

        private void SetChestsShop()
        {
            for (int i = 0; i < GlobalConfig.Instance.ChestIAPData.Count; i++)
            {
                IAPData chest = GlobalConfig.Instance.ChestIAPData[i];
                shopItemView = Instantiate(shopItemPrefab, Vector3.zero, Quaternion.identity, chestShopRectTrans).GetComponent<ShopItemView>();
                chestsItemViews.Add(shopItemView);
                shopItemView.transform.localPosition = Vector3.zero;

                // chest.Value is cast to CapsuleType here and again in ShopItemView.Init, so the
                // same number picks both the sprite and the name.
                shopItemView.Init(chest, GetChestSprite((CapsuleType)chest.Value), colorChest, () => OnChestBuy(chest));
            }
        }

        /// <summary>
        /// Linear search of the inspector list; an unmatched ID returns null, and the tile then
        /// gets no sprite.
        /// </summary>
        private Sprite GetSoulSprite(int itemId)
        {
            for (int i = 0; i < soulsSprite.Count; i++)
            {
                if (soulsSprite[i].itemId == itemId)
                {
                    return soulsSprite[i].itemSprite;
                }
            }
            return null;
        }

        private Sprite GetCoinSprite(int itemId)
        {
            for (int i = 0; i < coinsSprite.Count; i++)
            {
                if (coinsSprite[i].itemId == itemId)
                {
                    return coinsSprite[i].itemSprite;
                }
            }
            return null;
        }

        private Sprite GetChestSprite(CapsuleType capsuleType)
        {
            return CapsuleManager.Instance.GetCapsuleSprite(capsuleType);
        }

        public IAPProduct GetSoulProduct(int itemId)
        {
            for (int i = 0; i < soulsProduct.Count; i++)
            {
                if (soulsProduct[i].itemId == itemId)
                {
                    return soulsProduct[i].iapProduct;
                }
            }
            return IAPProduct.NONE;
        }

        /// <summary>
        /// All four coroutines start in the same frame. Their offsets come from the initial waits
        /// inside each one, not from the call order.
        /// </summary>
        private void WalkthroughShop()
        {
            StartCoroutine(WalkthroughWholeShop(walkthroughTime));
            AnimateChestsItem();
            AnimateSoulsItem();
            AnimateCoinsItem();

        }

        private void AnimateSoulsItem()
        {
            StartCoroutine(AnimateSoulsItemsInDelay());
        }

        private void AnimateCoinsItem()
        {
            StartCoroutine(AnimateCoinsItemsInDelay());
        }

        private void AnimateChestsItem()
        {
            StartCoroutine(AnimateChestsItemsInDelay());
        }

        /// <summary>
        /// With three chests, the tiles animate at about 0.1, 0.2 and 0.3 seconds.
        /// </summary>
        private IEnumerator AnimateChestsItemsInDelay()
        {
            for (int i = 0; i < chestsItemViews.Count; i++)
            {
                yield return new WaitForSeconds(0.1f);
                chestsItemViews[i].AnimateIn();
            }
        }

        private IEnumerator AnimateSoulsItemsInDelay()
        {
            // The first soul tile appears at about 0.45 s and the first coin tile (below) at about
            // 1.35 s.
            yield return new WaitForSeconds(0.35f);
            for (int i = 0; i < soulsItemViews.Count; i++)
            {
                yield return new WaitForSeconds(0.1f);
                soulsItemViews[i].AnimateIn();
            }
        }

        private IEnumerator AnimateCoinsItemsInDelay()
        {
            yield return new WaitForSeconds(1.25f);
            for (int i = 0; i < coinsItemViews.Count; i++)
            {
                yield return new WaitForSeconds(0.1f);
                coinsItemViews[i].AnimateIn();
            }
        }

        /// <summary>
        /// rate turns elapsed time into progress. With time = 2, each second adds 0.5 to j, so the
        /// scroll takes about two seconds after the 0.2 s wait. A normalized position of 1 is the
        /// top and 0 the bottom. The loop uses scaled deltaTime, so it stalls while timeScale is 0.
        /// </summary>
        private IEnumerator WalkthroughWholeShop(float time)
        {
            float j = 0f;
            float rate = 1f / time;
            yield return new WaitForSeconds(0.2f);
            while (j < 1f)
            {
                j += Time.deltaTime * rate;
                scrollRect.verticalNormalizedPosition = Mathf.Lerp(1f, 0f, walkthroughCurve.Evaluate(j));
                yield return 0;
            }
        }


        public void OnSoulProductBuy(IAPProduct iapProduct)
        {
            Debug.Log(iapProduct);
            // The loader stays up until IAPManager raises OnPurchaseSuccess or OnPurchaseCancel,
            // whose handlers below hide it.
            UIManager.Instance.loaderView.ShowView("Connecting to store...");
            IAPManager.Instance.PurchaseItem(iapProduct);
        }

        public void OnCoinFromSoulBuy(IAPData iapData)
        {
            Debug.Log(iapData.ItemName + " " + iapData.ItemID);
            // Price is compared and deducted as an int.
            if (PlayerData.Instance.PlayerProgress.Souls >= (int)iapData.Price)
            {
                // The balance changes only if the player confirms; the soul check above runs at
                // click time.
                UIManager.Instance.confirmationView.ShowView(iapData.Value + " coins for " + iapData.Price + " souls\nAre you sure?", () =>
                {
                    PlayerData.Instance.PlayerProgress.Souls -= (int)iapData.Price;
                    PlayerData.Instance.PlayerProgress.Coins += iapData.Value;
                    FirebaseManager.Instance.UpdatePlayerData();
                });
            }
            else
            {
                UIManager.Instance.messageView.ShowView("Not enough souls");
            }
        }

        private void OnChestBuy(IAPData iapData)
        {
            CapsuleType capsuleType = (CapsuleType)iapData.Value;
            if (PlayerData.Instance.PlayerProgress.Souls >= (int)iapData.Price)
            {
                UIManager.Instance.confirmationView.ShowView(CapsuleManager.Instance.GetCapsuleName(capsuleType) + " for " + iapData.Price + " souls\nAre you sure?", () =>
                {

                    PlayerData.Instance.PlayerProgress.Souls -= (int)iapData.Price;

                    PlayerCapsule capsule = new PlayerCapsule()
                    {
                        CapsuleType = capsuleType,
                        CapsuleZoneId = LevelManager.Instance.GetZoneByTrophies()
                    };
                    UIManager.Instance.chestRewardView.ShowView(capsule);
                });
            }
            else
            {
                UIManager.Instance.messageView.ShowView("Not enough souls");
            }
        }
        private void FirebaseManager_onZoneDataReceived(List<Zone> zones)
        {
            SetShops();
        }

        private void IAPManager_OnPurchaseCancel()
        {
            UIManager.Instance.loaderView.HideView();
            UIManager.Instance.messageView.ShowView("Purchase Fail.");
        }

        private void IAPManager_OnPurchaseSuccess(IAPProduct iapProduct)
        {
            // Only SOULS_1 to SOULS_6 credit souls. Any other product, such as SKIP_LEVEL, still
            // hides the loader and shows the success message here if this view is enabled.
            switch (iapProduct)
            {
                case IAPProduct.SOULS_1:
                    AddSouls(iapProduct);
                    break;
                case IAPProduct.SOULS_2:
                    AddSouls(iapProduct);
                    break;
                case IAPProduct.SOULS_3:
                    AddSouls(iapProduct);
                    break;
                case IAPProduct.SOULS_4:
                    AddSouls(iapProduct);
                    break;
                case IAPProduct.SOULS_5:
                    AddSouls(iapProduct);
                    break;
                case IAPProduct.SOULS_6:
                    AddSouls(iapProduct);
                    break;
                default:
                    break;
            }

            UIManager.Instance.loaderView.HideView();
            UIManager.Instance.messageView.ShowView("Purchase Success.");

        }

        private void AddSouls(IAPProduct iapProduct)
        {
            // Takes two lookups: the product is mapped to an ItemID through soulsProduct, then
            // that ID to a soul amount (Value) in GlobalConfig.SoulsIAPData.
            int itemId = soulsProduct.Find(x => x.iapProduct == iapProduct).itemId;
            int souls = GlobalConfig.Instance.SoulsIAPData.Find(x => x.ItemID == itemId).Value;
            PlayerData.Instance.PlayerProgress.Souls += souls;
            FirebaseManager.Instance.UpdatePlayerData();
        }

    }
}
