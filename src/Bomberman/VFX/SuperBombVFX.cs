/*
 * Big-bomb sprite shown on the character while the power is active. Initialize instantiates the
 * first object of the SuperBomb ObjectVFX asset under bMan.specialPowers and hides it. Emit shows
 * it with looping audio, and Stop hides it and plays the drop burst. While emitting, OnRun and
 * Update set the sprite's sorting order and offset from bMan.lastSide, so it is drawn in front
 * when facing up and behind otherwise.
 */
using UnityEngine;
using Bomberman.VFX;

namespace Bomberman.VFX
{
    public class SuperBombVFX : BaseVFX
    {
        public ObjectVFX vfx;
        private SpriteRenderer bigBombSprite;

        public override void Initialize()
        {
            // The object must carry a SpriteRenderer at its root; this code keeps the renderer and
            // toggles its GameObject to show and hide the bomb.
            bigBombSprite = GameObject.Instantiate(vfx.vfxObject.gameObjects[0]).GetComponent<SpriteRenderer>();
            bigBombSprite.transform.SetParent(bMan.specialPowers);
            bigBombSprite.transform.localPosition = new Vector3(0f, 0.07f, 0f);
            bigBombSprite.gameObject.SetActive(false);

            InitAudio(vfx.vfxObject.vfxAudioClip, true);
            MaintainAudio(vfxAudio, 0.5f);

        }

        public override void Emit()
        {
            isEmitting = true;
            bigBombSprite.gameObject.SetActive(true);
            vfxAudio.Play();
        }

        public override void Stop()
        {
            isEmitting = false;
            bigBombSprite.gameObject.SetActive(false);
            vfxAudio.Stop();
            PowerDestroy();
        }

        /// <summary>
        /// Sorting order 2 draws the bomb over sprites with a lower order when moving up, and -1
        /// puts it behind for every other side. LEFT and RIGTH shift it to x 0.16. Because BaseVFX
        /// mirrors specialPowers for RIGTH, that same local shift lands on the opposite side on
        /// screen. NONE, and any other value, matches no case and leaves the last setting.
        /// </summary>
        public override void OnRun(MovementSide movementSide)
        {
            if (isEmitting)
            {
                switch (movementSide)
                {
                    case MovementSide.UP:
                        bigBombSprite.sortingOrder = 2;
                        bigBombSprite.transform.localPosition = new Vector3(0f, 0.07f, 0f);
                        return;
                    case MovementSide.LEFT:
                        bigBombSprite.sortingOrder = -1;
                        bigBombSprite.transform.localPosition = new Vector3(0.16f, 0.07f, 0f);
                        return;
                    case MovementSide.RIGTH:
                        bigBombSprite.sortingOrder = -1;
                        bigBombSprite.transform.localPosition = new Vector3(0.16f, 0.07f, 0f);
                        return;
                    case MovementSide.DOWN:
                        bigBombSprite.transform.localPosition = new Vector3(0f, 0.07f, 0f);
                        bigBombSprite.sortingOrder = -1;
                        return;
                }
            }

        }

        public override void OnStop()
        {
        }

        public override void Start()
        {
            base.Start();

            vfx = Resources.Load<ObjectVFX>("SuperBomb");

            if (vfx != null)
            {
                Initialize();
            }
        }

        public override void Update()
        {
            base.Update();

            // Repeats OnRun's placement every frame, so order and offset follow side changes that
            // happen without stopping in between.
            if (isEmitting)
            {
                switch (bMan.lastSide)
                {
                    case MovementSide.UP:
                        bigBombSprite.sortingOrder = 2;
                        bigBombSprite.transform.localPosition = new Vector3(0f, 0.07f, 0f);
                        return;
                    case MovementSide.LEFT:
                        bigBombSprite.sortingOrder = -1;
                        bigBombSprite.transform.localPosition = new Vector3(0.16f, 0.07f, 0f);
                        return;
                    case MovementSide.RIGTH:
                        bigBombSprite.sortingOrder = -1;
                        bigBombSprite.transform.localPosition = new Vector3(0.16f, 0.07f, 0f);
                        return;
                    case MovementSide.DOWN:
                        bigBombSprite.transform.localPosition = new Vector3(0f, 0.07f, 0f);
                        bigBombSprite.sortingOrder = -1;
                        return;
                }
            }
        }

        private void SetVFXConfig(int index)
        {

        }

        private void OnReload()
        {
            for (int i = 0; i < vfx.vfxObject.gameObjects.Count; i++)
                SetVFXConfig(i);

        }
    }
}
