/*
 * Shows the zone chest box only when the zone derived from the player's trophies equals
 * PlayerProgress.RequiredZoneForZoneChest. The check runs again whenever skulls change or player
 * data finishes loading. Opening the chest raises the required zone by one, saves, hides the box
 * and shows a LEVEL_CAPSULE_3 reward for the current zone.
 */
using UnityEngine;
using Bomberman;

namespace Bomberman.UI
{
    public class ZoneBoxView : BaseView
    {
        public GameObject goContent;

        public override void Awake()
        {
            base.Awake();
            // Registered in Awake, so skull changes update the box even while this view is
            // disabled.
            PlayerProgressObservers.AddSkulsObservers(OnSkullsUpdated);
        }

        public override void OnEnable()
        {
            base.OnEnable();
            LoadingView.onPlayerDataInit += LoadingView_onPlayerDataInit;
        }

        public override void OnDisable()
        {
            base.OnDisable();
            LoadingView.onPlayerDataInit -= LoadingView_onPlayerDataInit;
        }

        public void SetView()
        {
            // The null checks protect the comparison before player data has loaded, and the box
            // stays hidden in that case. E.g. current zone 2 and required zone 2 shows it; after
            // OnOpen raises the requirement to 3 it stays hidden until the trophies reach zone 3.
            if(PlayerData.Instance!=null && PlayerData.Instance.PlayerProgress != null && LevelManager.Instance.GetZoneByTrophies() == PlayerData.Instance.PlayerProgress.RequiredZoneForZoneChest)
            {
                goContent.SetActive(true);
            }
            else
            {
                goContent.SetActive(false);
            }
        }

        private void LoadingView_onPlayerDataInit()
        {
            SetView();
        }

        void OnSkullsUpdated(int obj)
        {
            SetView();
        }

        public void OnOpen()
        {
            // Incremented before saving and SetView, so the box hides at once and the new
            // requirement is stored.
            PlayerData.Instance.PlayerProgress.RequiredZoneForZoneChest++;
            FirebaseManager.Instance.UpdatePlayerData();
            SetView();
            PlayerCapsule capsule = new PlayerCapsule
            {
                CapsuleType = CapsuleType.LEVEL_CAPSULE_3,
                CapsuleZoneId = LevelManager.Instance.GetZoneByTrophies()
            };
            UIManager.Instance.chestRewardView.ShowView(capsule);
        }

    }
}
