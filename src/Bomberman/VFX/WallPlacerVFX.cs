/*
 * Shows one particle object for the wall-placing power and turns it to face the player's last
 * movement side. Start loads a ParticleVFX asset named WallPlacer from Resources and calls
 * Initialize only when that load succeeds. Initialize clones the asset's first particle prefab
 * under bMan.specialPowers and hides it. Emit shows the object and sets isEmitting, which Update
 * checks each frame to re-pose it, and Stop hides it again and calls PowerDestroy.
 */
using UnityEngine;

namespace Bomberman.VFX
{

    public class WallPlacerVFX : BaseVFX
    {

        public ParticleVFX vfx;

        private GameObject wallPlacerObject;
        private Transform wallPlacerTransform;
        private Renderer particleRenderer;

        public override void Initialize()
        {
            wallPlacerObject = Instantiate(vfx.particleObjects[0].particlePrefab);
            // Passing false keeps the prefab's own local position and rotation, so the clone's
            // pose is measured from specialPowers rather than from wherever it was spawned.
            wallPlacerObject.transform.SetParent(bMan.specialPowers, false);
            wallPlacerObject.SetActive(false);
            wallPlacerTransform = wallPlacerObject.transform;
            particleRenderer = wallPlacerTransform.GetComponent<Renderer>();
        }

        public override void Emit()
        {
            isEmitting = true;
            wallPlacerObject.SetActive(true);
        }

        public override void Stop()
        {
            isEmitting = false;
            wallPlacerObject.SetActive(false);
            PowerDestroy();
        }

        public override void OnRun(MovementSide movementSide)
        {
        }

        public override void OnStop()
        {
        }

        public override void Start()
        {
            base.Start();
            vfx = Resources.Load<ParticleVFX>("WallPlacer");
            if (vfx != null)
            {
                Initialize();
            }
        }

        public override void Update()
        {
            if (isEmitting)
            {
                // Each side sets a fixed local rotation and offset. A lastSide value with no case
                // here leaves whatever pose was set last.
                switch (bMan.lastSide)
                {
                    case MovementSide.LEFT:
                        wallPlacerTransform.localEulerAngles = new Vector3(0, -90, 0);
                        wallPlacerTransform.localPosition = new Vector3(0.24f, -0.284f, 0);

                        break;
                    case MovementSide.RIGTH:
                        wallPlacerTransform.localEulerAngles = new Vector3(180, -90, 0);
                        wallPlacerTransform.localPosition = new Vector3(0.208f, -0.284f, 0);


                        break;
                    case MovementSide.UP:
                        wallPlacerTransform.localEulerAngles = new Vector3(270, -90, 0);
                        wallPlacerTransform.localPosition = new Vector3(0.036f, -0.284f, 0);

                        break;
                    case MovementSide.DOWN:
                        wallPlacerTransform.localEulerAngles = new Vector3(90, -90, 0);
                        wallPlacerTransform.localPosition = new Vector3(0, -0.284f, 0);

                        break;

                }
            }
        }
    }
}
