/*
 * Displays one zone card in the zone selection carousel. ZoneSelectionView calls Init with the
 * zone name and its tile sprites, and OnEnable shows how many trophies the zone needs, taken from
 * the previous zone's threshold in GlobalConfig. OnZoneItemClick sets the player's skulls to 50
 * below this zone's threshold, recomputes the current zone from that and moves the selection
 * marker to it.
 */
using UnityEngine;
using UnityEngine.UI;
using Bomberman;
using UnityEngine.Assertions;

namespace Bomberman.UI
{
    public class ZoneItemView : BaseView
    {
        public Text zoneNameText;
        public Image[] zoneBGTileImages;
        public Image[] zoneBreakableTileImages;
        public Image[] zoneUnbreakableTileImages;
        public Text requiredSkullsForZoneText;
        public ZoneType zoneType = ZoneType.ZONE_1;
        public override void Start()
        {
            base.Start();
            Init();
        }


        void OnEnable()
        {
            if (GlobalConfig.Instance != null)
            {
                if (zoneType == ZoneType.ZONE_1)
                {
                    // The first zone has no requirement, so the parent of the requirement label is
                    // hidden.
                    requiredSkullsForZoneText.transform.parent.gameObject.SetActive(false);
                }
                else
                {
                    // Relies on ZoneType values being consecutive integers; e.g. ZONE_3 reads the
                    // threshold of ZONE_2 and shows it as that number followed by "+".
                    ZoneType previousZone = (ZoneType)((int)zoneType - 1);
                    requiredSkullsForZoneText.text = GlobalConfig.Instance.RequiredTrophiesForZone[previousZone] + "+";
                }
            }
        }

        void OnDisable()
        {
            // Uses the same child path, the first child of the first child, that ZoneSelectionView
            // uses to parent the selection marker.
            transform.GetChild(0).GetChild(0).GetComponent<Button>().onClick.RemoveAllListeners();
        }

        void OnZoneItemClick()
        {
            Debug.Log(zoneType);

            // The skull count set here is what GetZoneByTrophies turns into the current zone on
            // the next line.
            PlayerData.Instance.PlayerProgress.Skulls = GlobalConfig.Instance.RequiredTrophiesForZone[zoneType] - 50;
            GameManager.Instance.currentZone = LevelManager.Instance.GetZoneByTrophies();
            UIManager.Instance.zoneSelectionView.PlaceSelectionParticles(GameManager.Instance.currentZone);
            FirebaseManager.Instance.UpdatePlayerData();
        }

        void Init()
        {

        }

        /// <summary>
        /// Any of the arrays may be empty; every image in an array gets the same sprite.
        /// </summary>
        public void Init(string name, Sprite backgroundSprite, Sprite breakableSprite, Sprite unbreakableSptire)
        {
            zoneNameText.text = name;
            for (int i = 0; i < zoneBGTileImages.Length; i++)
            {
                zoneBGTileImages[i].sprite = backgroundSprite;
            }

            for (int i = 0; i < zoneBreakableTileImages.Length; i++)
            {
                zoneBreakableTileImages[i].sprite = breakableSprite;
            }

            for (int i = 0; i < zoneUnbreakableTileImages.Length; i++)
            {
                zoneUnbreakableTileImages[i].sprite = unbreakableSptire;
            }
        }

        void OnZoneClicked()
        {

        }


    }

}
