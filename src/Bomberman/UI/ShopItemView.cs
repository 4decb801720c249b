/*
 * Fills one shop tile from an IAPData record, choosing its texts and price icon by the record's
 * ItemName. The tint comes from SetColor and the click handler from the caller, and AnimateIn
 * plays the tile's entry tween.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Bomberman.UI
{
    public class ShopItemView : BaseView
    {
        public Text itemQtyText;
        public Text itemNameText;
        public Image itemImage;
        public Text itemPriceText;
        public Text bonusText;
        public GameObject bonusGO;
        public EasyTween easyTween;
        public Button button;
        public Image imagePriceIcon;

        public Image[] imageToColor;

        /// <summary>
        /// Applies the colour's RGB to every listed image but keeps each image's own alpha, so
        /// parts that are already semi-transparent keep their transparency.
        /// </summary>
        private void SetColor(Color c)
        {
            for (int i = 0; i < imageToColor.Length; i++)
            {
                c.a = imageToColor[i].color.a;
                imageToColor[i].color = c;
            }
        }

        /// <summary>
        /// For an ItemName other than the three handled below, the texts and price icon keep their
        /// prefab values, while the sprite, tint, bonus badge and listener are still set.
        /// </summary>
        public void Init(IAPData iapData, Sprite itemSprite, Color c, UnityEngine.Events.UnityAction onClick)
        {
            itemImage.sprite = itemSprite;
            SetColor(c);
            if (iapData.ItemName == "Coins")
            {
                itemQtyText.text = iapData.Value.ToString();
                itemNameText.text = iapData.ItemName;
                // Coins are priced in souls, so the price is a bare number shown next to the soul
                // icon.
                itemPriceText.text = "" + iapData.Price;
                imagePriceIcon.sprite = UIManager.Instance.mainView.shopView.spriteSoulIcon;
                imagePriceIcon.gameObject.SetActive(true);

            }
            else if (iapData.ItemName == "Souls")
            {
                itemQtyText.text = iapData.Value.ToString();
                itemNameText.text = iapData.ItemName;
                // Souls are the real-money item, so the price gets a "$ " prefix and no icon.
                itemPriceText.text = "$ " + iapData.Price;
                imagePriceIcon.gameObject.SetActive(false);

            }
            else if (iapData.ItemName == "Chest")
            {
                // Value holds the capsule type. Every word of the capsule name but the last is
                // joined without spaces into the quantity text, and the last word becomes the
                // name. For example, "A B C" gives "AB" and "C", and a one-word name leaves the
                // quantity text empty.
                string capsuleName = CapsuleManager.Instance.GetCapsuleName((CapsuleType)iapData.Value);
                string[] nameWords = capsuleName.Split(' ');
                itemQtyText.text = string.Empty;
                for (int i = 0; i < nameWords.Length - 1; i++)
                {
                    itemQtyText.text += nameWords[i];
                }
                itemNameText.text = nameWords[nameWords.Length - 1];
                itemPriceText.text = "" + iapData.Price;
                imagePriceIcon.sprite = UIManager.Instance.mainView.shopView.spriteSoulIcon;
                imagePriceIcon.gameObject.SetActive(true);
            }

            // Zero or a negative bonus hides the badge; 15 shows "15 %".
            if (iapData.Bonus > 0)
            {
                bonusText.text = iapData.Bonus.ToString() + " %";
                bonusGO.SetActive(true);
            }
            else
            {
                bonusGO.SetActive(false);
            }

            // AddListener adds to any listeners already on the button, so each Init call adds one
            // more handler.
            button.onClick.AddListener(onClick);
        }

        public void AnimateIn()
        {
            easyTween.OpenObjectAnimation();
        }
    }
}
