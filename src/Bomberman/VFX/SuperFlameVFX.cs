/*
 * Flame effect from the SuperFlame ParticleVFX asset. The first prefab is placed under
 * bMan.specialPowers, with child 0 as the eyes and child 1 as the flames, and Emit and Stop play
 * and stop both together with a looping sound. While emitting, the eyes object is hidden when
 * moving up and shown for any other moving side. This check runs both in OnRun and on every frame
 * in Update.
 */
using UnityEngine;
using Bomberman.VFX;

namespace Bomberman.VFX
{
    public class SuperFlameVFX : BaseVFX
    {

        public ParticleVFX vfx;

        private ParticleSystem particlesEyes;
        private ParticleSystem particleFlames;

        private GameObject eyesObect;

        public override void Initialize()
        {
            // GetChild(0) must be the eyes system and GetChild(1) the flames; this code relies on
            // that child order.
            GameObject obj = Instantiate<GameObject>(vfx.particleObjects[0].particlePrefab);
            obj.transform.SetParent(bMan.specialPowers);
            obj.transform.localPosition = Vector3.zero;
            eyesObect = obj.transform.GetChild(0).gameObject;
            particlesEyes = eyesObect.GetComponent<ParticleSystem>();
            particleFlames = obj.transform.GetChild(1).GetComponent<ParticleSystem>();

            InitAudio(vfx.vfXAudioClip, true);
            MaintainAudio(vfxAudio, 0.5f);
        }

        public override void Emit()
        {
            isEmitting = true;
            particlesEyes.Play();
            particleFlames.Play();
            vfxAudio.Play();
        }

        public override void Stop()
        {
            isEmitting = false;
            // Stop does not touch eyesObect, so the eyes keep their last active state until a move
            // while emitting changes it.
            particlesEyes.Stop();
            particleFlames.Stop();
            vfxAudio.Stop();
            PowerDestroy();
        }

        /// <summary>
        /// The activeSelf checks skip SetActive when the state already matches. NONE keeps whatever
        /// state the eyes had, and nothing changes while the effect is not emitting.
        /// </summary>
        public override void OnRun(MovementSide movementSide)
        {
            switch (movementSide)
            {
                case MovementSide.UP:
                    if (eyesObect.activeSelf && isEmitting)
                        eyesObect.SetActive(false);
                    return;
                case MovementSide.NONE:
                    return;
                default:
                    if (!eyesObect.activeSelf && isEmitting)
                        eyesObect.SetActive(true);
                    return;
            }
        }

        public override void OnStop()
        {

        }

        public override void Start()
        {
            base.Start();

            vfx = Resources.Load<ParticleVFX>("SuperFlame");

            if (vfx != null)
            {
                Initialize();
                vfx.onReload += OnReload;
            }
        }

        public override void Update()
        {
            base.Update();

            switch (bMan.lastSide)
            {
                case MovementSide.UP:
                    if (eyesObect.activeSelf && isEmitting)
                        eyesObect.SetActive(false);
                    return;
                case MovementSide.NONE:
                    return;
                default:
                    if (!eyesObect.activeSelf && isEmitting)
                        eyesObect.SetActive(true);
                    return;
            }
        }

        /// <summary>
        /// Unhooks OnReload from the shared asset so it stops calling this component after it is
        /// destroyed.
        /// </summary>
        public void OnDestroy()
        {
            if (vfx != null)
                vfx.onReload -= OnReload;
        }

        private void SetVFXConfig(int index)
        {

        }

        private void OnReload()
        {
            for (int i = 0; i < vfx.particleObjects.Length; i++)
                SetVFXConfig(i);

        }

    }
}
