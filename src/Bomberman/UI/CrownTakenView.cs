/*
 * Marks who holds the crown: it shows the holder's name in the top bar and pulses a set of images
 * in a team colour. Either ShowView restarts the pulse. HideView, which also runs when the game
 * stops, hides the holder display in the top bar.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Bomberman.UI
{
    public class CrownTakenView : BaseView
    {

        public Image[] images;
        public AnimationCurve alphaCurve;
        /// <summary>
        /// Length in seconds of one pass through alphaCurve.
        /// </summary>
        public float time;

        public override void OnEnable()
        {
            base.OnEnable();
            GameManager.onGameStop += GameManager_onGameStop;
        }

        public override void OnDisable()
        {
            base.OnDisable();
            GameManager.onGameStop -= GameManager_onGameStop;
        }

        public void ShowView(bool isHolderFromMyTeam, string holderName)
        {
            base.ShowView();
            GUIManager.Instance.topBarView.offlineGamePlayView.goCrownHolder.SetActive(true);
            GUIManager.Instance.topBarView.offlineGamePlayView.textCrownHolder.text = holderName.ToUpper();
            // Any running pulse is stopped first, so that only one coroutine writes the image
            // colours.
            StopAllCoroutines();
            // Green marks a holder from the player's own team; red marks any other holder.
            StartCoroutine(DoImageFading(isHolderFromMyTeam ? Color.green : Color.red));
        }

        public void ShowView(int holderTeamId, string holderName)
        {
            base.ShowView();
            GUIManager.Instance.topBarView.offlineGamePlayView.goCrownHolder.SetActive(true);
            GUIManager.Instance.topBarView.offlineGamePlayView.textCrownHolder.text = holderName.ToUpper();
            StopAllCoroutines();
            // Team 0 is shown in blue and any other team id in red.
            StartCoroutine(DoImageFading(holderTeamId == 0 ? Color.blue : Color.red));
        }

        public void HideView()
        {
            base.HideView();
            GUIManager.Instance.topBarView.offlineGamePlayView.goCrownHolder.SetActive(false);
        }

        IEnumerator DoImageFading(Color color)
        {
            float i = 0;
            // A time of 2 gives a rate of 0.5 per second, so one pass through the curve takes two
            // seconds.
            float rate = 1f / time;
            while (i < 1f)
            {
                i += Time.deltaTime * rate;
                // Only the alpha changes; the RGB part stays the team colour.
                color.a = alphaCurve.Evaluate(i);
                for (int j = 0; j < images.Length; j++)
                {
                    images[j].color = color;
                }
                if (i >= 1)
                {
                    // Wrapping back to 0 keeps the loop going, so the pulse repeats until
                    // StopAllCoroutines ends it or the object stops running coroutines.
                    i = 0;
                }
                yield return null;
            }
        }

        /// <summary>
        /// Subscribed in OnEnable; the crown display hides whenever the game stops, whatever the
        /// result.
        /// </summary>
        void GameManager_onGameStop(bool itsTie, int winnerViewID)
        {
            HideView();
        }
    }
}
