/*
 * Slow-motion effect driven by the SlowMotion ParticleVFX asset. Start loads it and, only when it
 * is found, builds the particle object under bMan.specialPowers and a looping audio source. Emit
 * plays the particles and the trigger sound, then starts the loop half a second later; Stop halts
 * both and plays the shared drop burst.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Bomberman.VFX;

namespace Bomberman.VFX {
    public class SlowMotionVFX : BaseVFX {

        public ParticleVFX vfx;
        private ParticleSystem particles;

        public override void Initialize(){
            particles = Instantiate<GameObject>(vfx.particleObjects[0].particlePrefab).GetComponent<ParticleSystem>();
            particles.transform.SetParent(bMan.specialPowers);
            particles.transform.localPosition = new Vector3(0f, 0.285f, 0f);

            InitAudio(vfx.vfXAudioClip, true);
            MaintainAudio(vfxAudio, 0.5f);
        }

        public override void Emit(){
            isEmitting = true;
            particles.Play();
            StartCoroutine(WaitAndExecute(0.5f, PlayLoop));
        }

        /// <summary>
        /// The trigger sound plays at once and the action runs only after time seconds, so Emit's
        /// 0.5 gives the trigger half a second before the loop starts.
        /// </summary>
        private IEnumerator WaitAndExecute(float time , System.Action action) {
            SoundManager.Instance.PlaySlowMotionTrigger();
            yield return new WaitForSeconds(time);
            action();
        }

        private void PlayLoop(){
            vfxAudio.Play();
        }

        public override void Stop(){
            isEmitting = false;
            particles.Stop();
            vfxAudio.Stop();
            PowerDestroy();
        }

        public override void OnRun(MovementSide movementSide){
            
        }

        public override void OnStop() {
             
        }

        public override void Start() {
            base.Start();

            vfx = Resources.Load<ParticleVFX>("SlowMotion");

            if (vfx != null) {
                 Initialize();
                 vfx.onReload += OnReload;
            }
        }

        public override void Update(){
            base.Update();
        }

        /// <summary>
        /// Removes the reload handler so the shared asset no longer calls into this destroyed
        /// component.
        /// </summary>
        public void OnDestroy() {
            if (vfx != null)
                vfx.onReload -= OnReload;
        }

        private void SetVFXConfig(int index) {

        }

        private void OnReload() {
            for (int i = 0; i < vfx.particleObjects.Length; i++)
                SetVFXConfig(i);
            
        }

    }
}
