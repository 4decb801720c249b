/*
 * Hosts the slot machines that pick a random hero and keeps spin costs per view type. Each
 * RandomHeroViewData holds, per slot type, the souls the next spin costs. SetView restores these
 * into the slots on every opening, so a respin price persists between openings until canResetSoul
 * is set. Slots receive their templates once player data loads, and spins report back through
 * OnSpinOver. The optional select and close callbacks passed to ShowView are raised by the result
 * view and by OnClose.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Bomberman.UI
{
    [Serializable]
    public class RandomHeroViewData
    {
        public RandomHeroViewType randomHeroViewType;
        public bool canResetSoul;
        /// <summary>
        /// Maps each slot type to its current spin cost in souls; RandomSlotView.OnSpin writes the
        /// respin cost here.
        /// </summary>
        public Dictionary<SlotType, int> soulsForSlots = new Dictionary<SlotType, int>();

        public RandomHeroViewData()
        {

        }
    }
    public class RandomHeroView : BaseView
    {
        public AnimationHelper animationHelper;
        public List<RandomHeroViewData> allViewData = new List<RandomHeroViewData>();
        public List<RandomSlotView> slots = new List<RandomSlotView>();
        public CanvasGroup canvasGroup;
        public RandomHeroViewType currentViewType;
        public Sprite spriteQuestionMark;
        /// <summary>
        /// Set by a slot when it starts spinning and cleared when the spin finishes or the view
        /// hides. While it is true, no slot may spin and the view cannot be closed.
        /// </summary>
        public bool isSpinning;
        private Action actionOnHeroSelect;
        private Action actionOnClose;

        public float hideDelayTime = 0.76f;

        public RandomHeroView()
        {

        }

        public override void Start()
        {
            base.Start();
            LoadingView.onPlayerDataInit += LoadingView_onPlayerDataInit;
            if (animationHelper == null) { animationHelper = GetComponent<AnimationHelper>(); }
            HideByDelay(hideDelayTime);
        }
        public void ShowView(RandomHeroViewType randomHeroViewType, Action actionOnHeroSelect = null, Action actionOnClose = null)
        {
            canvasGroup.interactable = true;
            this.actionOnHeroSelect = actionOnHeroSelect;
            this.actionOnClose = actionOnClose;
            base.ShowView();
            animationHelper.AnimateIn();
            SetView(randomHeroViewType);
        }

        public override void HideView()
        {
            canvasGroup.interactable = false;
            isSpinning = false;
            animationHelper.AnimateOut();
            HideByDelay(hideDelayTime);
        }

        public RandomHeroViewData GetCurrentViewData()
        {
            // Returns the first entry whose type matches currentViewType, or null if allViewData
            // has none.
            return allViewData.Find(x => x.randomHeroViewType == currentViewType);
        }

        public void OnSpinOver(PlayerType selectedPlayer)
        {
            UIManager.Instance.randomHeroSelectedView.ShowView(currentViewType, selectedPlayer);
            isSpinning = false;
        }

        public void HideSlotsHighlight()
        {
            for (int i = 0; i < slots.Count; i++)
            {
                slots[i].SetHighlight(false);
            }
        }

        public void RaiseOnHeroSelect()
        {
            if (actionOnHeroSelect != null)
            {
                actionOnHeroSelect();
            }
        }

        private void SetView(RandomHeroViewType randomHeroViewType)
        {
            currentViewType = randomHeroViewType;
            RandomHeroViewData randomHeroViewData = GetCurrentViewData();
            // When a reset is requested, every slot's cost goes back to its template's first-spin
            // price, and the flag is cleared so later openings keep any respin cost. Example: a
            // slot with FirstSpinSoul 0 shows a free spin; after one spin it shows RespinSoul
            // until a hero is accepted.
            if (randomHeroViewData.canResetSoul)
            {
                randomHeroViewData.canResetSoul = false;
                for (int i = 0; i < slots.Count; i++)
                {
                    randomHeroViewData.soulsForSlots[slots[i].slotType] = slots[i].randomHeroTemplate.FirstSpinSoul;
                }
            }
            for (int i = 0; i < slots.Count; i++)
            {
                // Each slot's type must already be a key in soulsForSlots, which the reset branch
                // fills.
                slots[i].SoulForSpin = randomHeroViewData.soulsForSlots[slots[i].slotType];
                slots[i].SetView();
                slots[i].SetHighlight(false);
            }
        }

        private void RaiseOnClose()
        {
            if (actionOnClose != null)
            {
                actionOnClose();
            }
        }
        #region EVENTS

        private void LoadingView_onPlayerDataInit()
        {
            for (int i = 0; i < slots.Count; i++)
            {
                // Each slot looks up its template by its own slot type in the config's slot data.
                slots[i].InitView(GlobalConfig.Instance.RandomHeroData.AllSlotData[slots[i].slotType]);
            }
        }
        #endregion

        #region ON CLICK

        public void OnClose()
        {
            if (isSpinning)
            {
                return;
            }
            RaiseOnClose();
            HideView();
        }

        #endregion
    }
}
