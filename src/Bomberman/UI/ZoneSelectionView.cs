/*
 * Runs the zone selection screen, a snapping horizontal scroll of 15 zone cards. Init hides the
 * view after hideDelayTime, binds the first 15 children of the scroll content to ZoneItemView and
 * sets up each one from zoneItemViewConfigs. ShowView scrolls to GameManager.currentZone, plays
 * the intro animation and moves the selection marker onto that card. HideView plays the exit
 * animation and hides after the same delay.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI.Extensions;
using UnityEngine.UI;
using Bomberman;
namespace Bomberman.UI
{
    public class ZoneSelectionView : BaseView
    {
        public AnimationHelper animationHelper;
        public float hideDelayTime = 0.76f;
        public GameObject zoneItem;
        public HorizontalScrollSnap hScrollSnap;
        public List<ZoneItemViewConfig> zoneItemViewConfigs;
        public ZoneItemView[] zoneItemViews;
        public RectTransform rtCurrentSelection;
        private RectTransform content;
        public override void Start()
        {
            base.Start();
            Init();
        }

        void Init()
        {
            if (animationHelper == null)
            {
                animationHelper = GetComponent<AnimationHelper>();
            }
            HideByDelay(hideDelayTime);
            // Replaces any array set in the inspector; content needs at least 15 children with
            // ZoneItemView, and zoneItemViewConfigs needs at least 15 entries.
            zoneItemViews = new ZoneItemView[15];
            content = hScrollSnap.transform.GetChild(0) as RectTransform;
            SetZones();
        }

        void SetZones()
        {
            for (int i = 0; i < 15; i++)
            {
                zoneItemViews[i] = content.GetChild(i).GetComponent<ZoneItemView>();
                // The index is zero-based and the label one-based, so index 0 becomes "Zone 1".
                zoneItemViews[i].Init("Zone " + (i + 1).ToString(), zoneItemViewConfigs[i].background, zoneItemViewConfigs[i].breakableWall, zoneItemViewConfigs[i].unBreakableWall);
            }
        }

        internal void PlaceSelectionParticles(int currentZone)
        {
            // worldPositionStays false keeps the marker's local layout under the new parent, and
            // the zeroed local position centres it there. currentZone is a zero-based index into
            // zoneItemViews.
            rtCurrentSelection.SetParent(zoneItemViews[currentZone].transform.GetChild(0).GetChild(0), false);
            rtCurrentSelection.localPosition = Vector3.zero;
        }

        public override void ShowView()
        {
            base.ShowView();
            hScrollSnap.GoToScreen(GameManager.Instance.currentZone);
            animationHelper.AnimateIn();
            PlaceSelectionParticles(GameManager.Instance.currentZone);
        }

        public override void HideView()
        {
            animationHelper.AnimateOut();
            // Hides after hideDelayTime, which gives AnimateOut that long to play.
            HideByDelay(hideDelayTime);
        }

        public void OnClose()
        {
            HideView();
        }



    }

}
