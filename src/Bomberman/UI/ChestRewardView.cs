/*
 * Presents the chest being opened. It spawns the capsule's chest prefab, loads it with the capsule
 * type and zone, and forwards clicks to it until its rewards are done. ShowView stores the
 * capsule, sets the name and background, instantiates the box under chestBoxParent, and starts a
 * delayed load followed by a glow. HideView animates out, clears the capsule, and destroys the box
 * shortly before the view itself is hidden.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Bomberman.UI
{
    public class ChestRewardView : BaseView
    {
        public AnimationHelper animationHelper;
        public AnimationHelper backgroundAnimationHelper;

        //This is for chest name text
        public Text textChestName;

        //This is for chest reward background like bronze silver gold
        public Image backgroundImage;

        //chestBoxParent is to add the chest prefab for reward
        public RectTransform chestBoxParent;

        public ParticleSystem glowParticles;

        private ChestBoxView chestBoxView;
        public PlayerCapsule currentChest;

        public float hideDelayTime = 0.76f; // time for going back to hidden state

        public override void Start()
        {
            base.Start();
            if (animationHelper == null)
            {
                animationHelper = GetComponent<AnimationHelper>();
            }
            // The view starts out hidden once this delay has passed.
            HideByDelay(hideDelayTime);
        }

        public override void OnEnable()
        {
            base.OnEnable();
        }

        public override void OnDisable()
        {
            base.OnDisable();
        }

        public override void ShowView()
        {
            base.ShowView();
            backgroundAnimationHelper.AnimateIn();
            animationHelper.AnimateIn();
        }

        public void ShowView(PlayerCapsule currentChest)
        {
            this.currentChest = currentChest;
            textChestName.text = CapsuleManager.Instance.GetCapsuleName(currentChest.CapsuleType);

            GameObject chest = CapsuleManager.Instance.GetCapsulePrefab(this.currentChest.CapsuleType);
            backgroundImage.sprite = CapsuleManager.Instance.GetCapsuleBackgroundSprite(this.currentChest.CapsuleType);

            // The box is created under chestBoxParent. Its local position is then reset so that it
            // sits at the parent's origin.
            chestBoxView = Instantiate(chest, Vector3.zero, Quaternion.identity, chestBoxParent).GetComponent<ChestBoxView>();
            chestBoxView.transform.localPosition = Vector3.zero;

            ShowView();

            StartCoroutine(LoadChestByDelay(chestBoxView));
        }

        public override void HideView()
        {
            backgroundAnimationHelper.AnimateOut();
            animationHelper.AnimateOut();
            currentChest = null;
            // With a hideDelayTime of 0.76, the box is destroyed after 0.56 s, ahead of the hide
            // at 0.76 s.
            StartCoroutine(DestroyChestByDelay(hideDelayTime - 0.2f));
            HideByDelay(hideDelayTime);
        }

        IEnumerator LoadChestByDelay(ChestBoxView chestBoxView)
        {
            // Load runs a quarter second after the show animation starts, and the glow follows one
            // second after that.
            yield return new WaitForSeconds(0.25f);
            chestBoxView.Load(currentChest.CapsuleType,currentChest.CapsuleZoneId);

            //Show wow yipee feel with delay
            yield return new WaitForSeconds(1);
            glowParticles.Play();
        }

        IEnumerator DestroyChestByDelay(float time)
        {
            glowParticles.Stop();
            yield return new WaitForSeconds(time);
            // The null check means the box is destroyed once, even if the view is hidden twice.
            if (chestBoxView != null)
            {
                Destroy(chestBoxView.gameObject);
                chestBoxView = null;
            }
            // Stop lets the existing particles play on; Clear removes whatever is left once the
            // wait ends.
            glowParticles.Clear();
        }
        public void OnClickChest()
        {
            if (chestBoxView != null)
            {
                // Clicks advance the reveal until isRewardOver is set; after that, a click closes
                // the view.
                if (!chestBoxView.isRewardOver)
                {
                    chestBoxView.OnChestClick();
                }
                else
                {
                    HideView();
                }
            }
        }
    }
}
