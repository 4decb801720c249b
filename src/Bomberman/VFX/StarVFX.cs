/*
 * Star effect built from the first object in the Star ObjectVFX asset. Initialize parents it,
 * hidden, under bMan.specialPowers, and Emit shows it with looping audio and a trigger sound. Its
 * first two children, an inner crown and a sword point, are posed per facing in both OnRun and
 * Update. Left and right share one pose; the mirror for right comes from BaseVFX.Update flipping
 * specialPowers on the x axis.
 */
using UnityEngine;
using Bomberman.VFX;

namespace Bomberman.VFX
{
    public class StarVFX : BaseVFX
    {
        public ObjectVFX vfx;

        private GameObject starObject;
        private Transform innerCrown;
        private Transform swordPoint;
        
        private ParticleSystem innerCrownParticles;

        public override void Initialize()
        {
            // The prefab's child order matters: child 0 is used as the crown and child 1 as the
            // sword point.
            starObject = GameObject.Instantiate(vfx.vfxObject.gameObjects[0]);
            starObject.transform.SetParent(bMan.specialPowers);
            starObject.transform.localPosition = Vector3.zero;
            innerCrown = starObject.transform.GetChild(0);
            swordPoint = starObject.transform.GetChild(1);
            innerCrownParticles = innerCrown.GetComponent<ParticleSystem>();
            // Stays hidden until Emit, although Update still repositions the crown and sword while
            // it is hidden.
            starObject.SetActive(false);

            InitAudio(vfx.vfxObject.vfxAudioClip, true);
            MaintainAudio(vfxAudio, 0.8f);

        }

        public override void Emit()
        {
            isEmitting = true;
            starObject.SetActive(true);
            vfxAudio.Play();
            SoundManager.Instance.PlayStarPowerTriggered();
        }

        public override void Stop()
        {
            isEmitting = false;
            starObject.SetActive(false);
            vfxAudio.Stop();
            PowerDestroy();
        }

        /// <summary>
        /// BaseVFX.Update calls this once when movement starts, and NONE leaves the current pose.
        /// UP, and any side without its own case such as DOWN, gets the upright crown. LEFT and
        /// RIGTH tilt the crown by -40 degrees about z and move the sword to x -3.4.
        /// </summary>
        public override void OnRun(MovementSide movementSide)
        {
            switch (movementSide)
            {
                case MovementSide.NONE:
                    return;
                case MovementSide.UP:
                    innerCrown.localPosition = Vector3.up * 2.7f;
                    innerCrown.localEulerAngles = Vector3.zero;
                    swordPoint.localPosition = new Vector3(2.8f, 3.75f, 0f);
                    return;
                case MovementSide.LEFT:
                    innerCrown.localPosition = new Vector3(1.9f, 2.6f, 0f);
                    innerCrown.localEulerAngles = Vector3.forward * -40f;
                    swordPoint.localPosition = new Vector3(-3.4f, 3.5f, 0f);
                    return;
                case MovementSide.RIGTH:
                    innerCrown.localPosition = new Vector3(1.9f, 2.6f, 0f);
                    innerCrown.localEulerAngles = Vector3.forward * -40f;
                    swordPoint.localPosition = new Vector3(-3.4f, 3.5f, 0f);
                    return;
                default:
                    innerCrown.localPosition = Vector3.up * 2.7f;
                    innerCrown.localEulerAngles = Vector3.zero;
                    swordPoint.localPosition = new Vector3(2.8f, 3.75f, 0f);
                    return;
            }
        }

        public override void OnStop()
        {

        }

        public override void Start()
        {
            base.Start();

            vfx = Resources.Load<ObjectVFX>("Star");

            if (vfx != null)
            {
                Initialize();
            }

        }
        /// <summary>
        /// Reapplies the same poses as OnRun on every frame, whether or not the effect is emitting,
        /// so the pose follows side changes during a run; NONE keeps the last pose.
        /// </summary>
        public override void Update()
        {
            base.Update();
            switch (bMan.lastSide)
            {
                case MovementSide.NONE:
                    return;
                case MovementSide.UP:
                    innerCrown.localPosition = Vector3.up * 2.7f;
                    innerCrown.localEulerAngles = Vector3.zero;
                    swordPoint.localPosition = new Vector3(2.8f, 3.75f, 0f);
                    return;
                case MovementSide.LEFT:
                    innerCrown.localPosition = new Vector3(1.9f, 2.6f, 0f);
                    innerCrown.localEulerAngles = Vector3.forward * -40f;
                    swordPoint.localPosition = new Vector3(-3.4f, 3.5f, 0f);
                    return;
                case MovementSide.RIGTH:
                    innerCrown.localPosition = new Vector3(1.9f, 2.6f, 0f);
                    innerCrown.localEulerAngles = Vector3.forward * -40f;
                    swordPoint.localPosition = new Vector3(-3.4f, 3.5f, 0f);
                    return;
                default:
                    innerCrown.localPosition = Vector3.up * 2.7f;
                    innerCrown.localEulerAngles = Vector3.zero;
                    swordPoint.localPosition = new Vector3(2.8f, 3.75f, 0f);
                    return;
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
