/*
 * Wall-pass effect from the Wall Pass ParticleVFX asset. Initialize instantiates every prefab
 * under bMan.specialPowers, copies their playback speeds and records the x position of the first
 * system in the second prefab. Emit plays all systems and the looping sound, and switches the
 * character sprite to the Sprites/Icy shader with a fixed blue tint; Stop undoes both. While
 * emitting, Update mirrors that particle's recorded x for upward movement and restores it for
 * downward movement.
 */
using UnityEngine;
using Bomberman.VFX;

namespace Bomberman.VFX
{
    public class WallPassVFX : BaseVFX
    {
        public ParticleVFX vfx;
        private GameObject[] particleGameObjects;
        private ParticleSystem[][] particleSystems;
        private ParticleSystem.EmissionModule emissionModule;
        /// <summary>
        /// Working copy of the recorded local position. Update rewrites only its x; y and z stay as
        /// recorded.
        /// </summary>
        Vector3 stickParticlePosition = Vector3.zero;
        private float stickParticleXPos;

        private SpriteRenderer thisSpriteRenderer;
        private Color spriteColor;

        public override void Initialize()
        {
            particleGameObjects = new GameObject[vfx.particleObjects.Length];
            particleSystems = new ParticleSystem[vfx.particleObjects.Length][];

            for (int i = 0; i < vfx.particleObjects.Length; i++)
            {
                particleGameObjects[i] = Instantiate<GameObject>(vfx.particleObjects[i].particlePrefab);
                particleSystems[i] = particleGameObjects[i].GetComponentsInChildren<ParticleSystem>();
                particleGameObjects[i].transform.SetParent(bMan.specialPowers);
                particleGameObjects[i].transform.localPosition = Vector3.zero;
                SetVFXConfig(i);
            }

            // Indexing [1][0] requires the asset to list at least two particle objects, with at
            // least one system in the second.
            stickParticlePosition = particleSystems[1][0].transform.localPosition;
            stickParticleXPos = stickParticlePosition.x;

            InitAudio(vfx.vfXAudioClip, true);
            MaintainAudio(vfxAudio, 0.5f);
        }

        public override void Emit()
        {
            isEmitting = true;
            for (int i = 0; i < particleSystems.Length; i++)
                for (int j = 0; j < particleSystems[i].Length; j++)
                    particleSystems[i][j].Play();
            Color blueColor;
            blueColor = new Color();
            ColorUtility.TryParseHtmlString("#005577FF", out blueColor);
            thisSpriteRenderer.material.shader = Shader.Find("Sprites/Icy");
            thisSpriteRenderer.color = blueColor;
            vfxAudio.Play();
        }

        public override void Stop()
        {
            isEmitting = false;
            thisSpriteRenderer.color = Color.white;
            thisSpriteRenderer.material.shader = Shader.Find("Sprites/Default");
            for (int i = 0; i < particleSystems.Length; i++)
                for (int j = 0; j < particleSystems[i].Length; j++)
                    particleSystems[i][j].Stop();

            vfxAudio.Stop();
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

            vfx = Resources.Load<ParticleVFX>("Wall Pass");

            if (vfx != null)
            {
                Initialize();
                vfx.onReload += OnReload;
            }
            // Assigned after Initialize, which does not use it. Emit and Stop do use it, so they
            // must not run before Start.
            thisSpriteRenderer = GetComponent<SpriteRenderer>();
        }

        public override void Update()
        {
            base.Update();
            
            if (isEmitting)
            {
                // Example: with a recorded x of 0.4, moving up places the particle at x -0.4 and
                // moving down puts it back at 0.4. LEFT, RIGTH and NONE leave it where it last
                // was.
                switch (bMan.lastSide)
                {
                    case MovementSide.UP:
                        stickParticlePosition.x = -stickParticleXPos;
                        particleSystems[1][0].transform.localPosition = stickParticlePosition;
                        break;
                    case MovementSide.LEFT:

                        break;
                    case MovementSide.RIGTH:

                        break;
                    case MovementSide.DOWN:
                        stickParticlePosition.x = stickParticleXPos;
                        particleSystems[1][0].transform.localPosition = stickParticlePosition;
                        break;
                    default:

                        break;
                }
            }
            
        }

        public void OnDestroy()
        {
            if (vfx != null)
                vfx.onReload -= OnReload;
        }

        /// <summary>
        /// Copies the playbackSpeed of entry index to every system of prefab index. On reload this
        /// applies edited speeds to the existing instances.
        /// </summary>
        private void SetVFXConfig(int index)
        {
            for (int i = 0; i < particleSystems[index].Length; i++)
                particleSystems[index][i].playbackSpeed = vfx.particleObjects[index].playbackSpeed;
        }

        private void OnReload()
        {
            for (int i = 0; i < vfx.particleObjects.Length; i++)
                SetVFXConfig(i);

        }

    }
}
