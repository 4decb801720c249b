/*
 * Loops a character's directional sprite frames on a UI Image, timed in real time so it keeps
 * playing while timeScale is 0. Awake loads the NORMAL player config and starts the right-facing
 * loop. OnEnable restarts it, because Unity stops coroutines when the object is disabled. The
 * public Set methods change the direction or character, and PauseAnimation holds the current
 * frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Bomberman.UI
{
    public class UIPlayerAnimation : BaseView
    {


        public bool pauseAnimation;
        public float animationSpeed;
        /// <summary>
        /// Shared across directions and not reset on a change, so a new direction continues from
        /// the current frame number, or from 0 if that is past its end.
        /// </summary>
        private int index = 0;

        public PlayerAnimationConfig playerAnimation;
        public UnityEngine.UI.Image player;


        void PlayerAnimation(MovementSide side)
        {
            // The coroutine is started by name, so the string form of StopCoroutine can stop the
            // previous loop before a new one starts.
            StopCoroutine("PlayCharacterAnimation");
            StartCoroutine("PlayCharacterAnimation", side);
        }



        IEnumerator PlayCharacterAnimation(MovementSide side)
        {

            List<Sprite> playerSprites = GetSprites(side);


            // NONE or an unknown side returns null, so the loop never runs and the last frame
            // stays on screen.
            while (playerSprites != null)
            {
                // With four sprites, index runs 0, 1, 2, 3 and then wraps from 4 back to 0.
                index = index >= playerSprites.Count ? 0 : index;

                player.sprite = playerSprites[index++];

                yield return StartCoroutine(WaitForRealTime(animationSpeed));
                // While paused, the frame is held until pauseAnimation turns false.
                while (pauseAnimation)
                    yield return 0;
            }
        }

        /// <summary>
        /// Waits on realtimeSinceStartup rather than scaled time, so the delay passes even when
        /// timeScale is 0; UIPlayerAnimation2 also uses it.
        /// </summary>
        public static IEnumerator WaitForRealTime(float delay)
        {
            float pauseEndTime = Time.realtimeSinceStartup + delay;
            while (Time.realtimeSinceStartup < pauseEndTime)
                yield return 0;
        }

        /// <summary>
        /// UP maps to the back-facing frames and DOWN to the forward-facing ones.
        /// </summary>
        private List<Sprite> GetSprites(MovementSide side)
        {
            switch (side)
            {
                case MovementSide.NONE:
                    return null;
                case MovementSide.LEFT:
                    return playerAnimation.leftSideSprites;
                case MovementSide.RIGTH:
                    return playerAnimation.rightSideSprites;
                case MovementSide.UP:
                    return playerAnimation.backSidesSprites;
                case MovementSide.DOWN:
                    return playerAnimation.forwardSidesSprites;
                default:
                    return null;
            }
        }

        public void SetAnimationSprites(PlayerType playerType)
        {
            // Without an AnimationManager, the config assigned in the inspector is kept.
            if (AnimationManager.Instance != null)
            {
                playerAnimation = AnimationManager.Instance.GetPlayerAnimConfig(playerType);
            }
            SetAnimationSide(MovementSide.RIGTH);
        }


        public void SetAnimationSide(MovementSide side)
        {
            PlayerAnimation(side);

        }

        public void SetRandomAnimationSide()
        {

            // UP is never picked at random.
            MovementSide[] sideArray = { MovementSide.LEFT, MovementSide.RIGTH, MovementSide.DOWN };
            MovementSide side = sideArray[Random.Range(0, sideArray.Length)];

            if (side == MovementSide.RIGTH)
            {
                // The negative x scale mirrors the whole transform when the right side is picked;
                // the other sides reset it.
                transform.localScale = new Vector3(-1f, 1f, 1f);
            }
            else
            {
                transform.localScale = new Vector3(1f, 1f, 1f);
            }

            PlayerAnimation(side);

        }


        public void PauseAnimation(bool pause)
        {
            pauseAnimation = pause;
        }

        private void Awake()
        {
            SetAnimationSprites(PlayerType.NORMAL);
        }

        private void OnEnable()
        {
            PlayerAnimation(MovementSide.RIGTH);
        }

    }
}
