/*
 * Shared base for the per-character power effects. Start builds a "VFX" child object and the drop
 * particle burst, subclasses create their visuals in Initialize, and Emit and Stop switch the
 * effect on and off. While isEmitting is set, Update watches bMan.lastSide. It turns changes
 * between standing and moving into OnRun and OnStop calls, and otherwise mirrors
 * bMan.specialPowers for rightward movement.
 */
using UnityEngine;

namespace Bomberman.VFX
{
    public interface IVFX
    {
        void Initialize();
        void Emit();
        void Stop();
        void OnRun(MovementSide movementSide);
        void OnStop();
        
    }

    public abstract class BaseVFX : MonoBehaviour, IVFX
    {

        [HideInInspector]
        public GameObject baseGameObject;

        [HideInInspector]
        public BomberManPhoton bMan;

        [HideInInspector]
        public AudioSource vfxAudio;

        /// <summary>
        /// True once OnRun has been sent for the current spell of movement; Update clears it when
        /// lastSide goes back to NONE.
        /// </summary>
        private bool isRunning;
        private ParticleVFX powerPickDropFX;
        private ParticleSystem dropParticles;

        /// <summary>
        /// Set by the subclasses' Emit and cleared by their Stop; BaseVFX.Update does nothing while
        /// it is false.
        /// </summary>
        internal bool isEmitting = false;

        public abstract void Initialize();
        public abstract void Emit();
        public abstract void Stop();

        public abstract void OnRun(MovementSide movementSide);

        public abstract void OnStop();

        /// <summary>
        /// A spatialBlend of 0 makes the source fully 2D, so its volume does not change with
        /// distance to the listener.
        /// </summary>
        public void MaintainAudio( AudioSource aSource , float volume = 0.5f) {
            aSource.volume = volume;
            aSource.spatialBlend = 0f;
        }

        /// <summary>
        /// Needs Start to have created dropParticles first; the Stop overrides in these effects
        /// call this as their last step.
        /// </summary>
        public void PowerDestroy() {
            dropParticles.Play();
            SoundManager.Instance.PlayPowerDrop();
        }

        /// <summary>
        /// Adds a new AudioSource on every call, so calling it twice leaves two sources, with only
        /// the latest one held in vfxAudio.
        /// </summary>
        public void InitAudio(AudioClip clip, bool isLoop = true) {
            vfxAudio = gameObject.AddComponent<AudioSource>();
            vfxAudio.playOnAwake = false;
            vfxAudio.loop = isLoop;
            vfxAudio.clip = clip;
        }

        /// <summary>
        /// Every subclass override calls this first, so it runs before their Initialize. It loads
        /// the PowerDestroy ParticleVFX and copies its first entry's playback speed to every system
        /// in the burst.
        /// </summary>
        public virtual void Start()
        {
            bMan = GetComponent<BomberManPhoton>();
            baseGameObject = new GameObject("VFX");
            baseGameObject.transform.SetParent(gameObject.transform);
            baseGameObject.transform.localPosition = Vector3.zero;

            powerPickDropFX = Resources.Load<ParticleVFX>("PowerDestroy");
            dropParticles = Instantiate<GameObject>(powerPickDropFX.particleObjects[0].particlePrefab).GetComponent<ParticleSystem>();
            dropParticles.transform.SetParent(transform);
            dropParticles.transform.localPosition = Vector3.zero;

            ParticleSystem[] dropParticlesSplit = dropParticles.GetComponentsInChildren<ParticleSystem>();
            for (int i = 0; i < dropParticlesSplit.Length; i++)
            {
                dropParticlesSplit[i].playbackSpeed = powerPickDropFX.particleObjects[0].playbackSpeed;
            }
        }

        public virtual void Update()
        {
            if (isEmitting) {
                // Only one branch runs per frame, so the scale flip is skipped on the frame
                // movement starts or stops. Example: if lastSide goes NONE, RIGTH, RIGTH, then
                // OnRun(RIGTH) fires on the second frame and the x flip happens on the third.
                if (isRunning && bMan.lastSide == MovementSide.NONE)
                {
                    isRunning = false;
                    OnStop();
                }
                else if (!isRunning && bMan.lastSide != MovementSide.NONE)
                {
                    isRunning = true;
                    OnRun(bMan.lastSide);
                }
                else if(bMan.lastSide == MovementSide.RIGTH)
                    bMan.specialPowers.localScale = new Vector3(-1,1,1);
                else if (bMan.lastSide != MovementSide.NONE)
                    bMan.specialPowers.localScale = Vector3.one;
            }
            
        }
    }
}
