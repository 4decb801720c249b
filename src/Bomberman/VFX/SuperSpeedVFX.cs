/*
 * Speed effect built from every entry of the Super Speed ParticleVFX asset. Initialize
 * instantiates one prefab per entry under BaseVFX's "VFX" child object, keeps all particle systems
 * of each prefab and copies that entry's playback speed onto them. Emit and Stop play and stop
 * every system. The audio does not loop, and OnRun replays it each time movement starts. While
 * emitting, the movement side picks the texture offset of the first system's material.
 */
using UnityEngine;
using Bomberman.VFX;

namespace Bomberman.VFX
{
    public class SuperSpeedVFX : BaseVFX
    {
        public ParticleVFX vfx;

        private GameObject[] particleGameObjects;
        /// <summary>
        /// Jagged array: row i holds every ParticleSystem found in prefab instance i, including one
        /// on its root, so row lengths follow each prefab.
        /// </summary>
        private ParticleSystem[][] particleSystems;

        private ParticleSystem.EmissionModule emissionModule;
        public Material particleMaterial;

        public override void Initialize()
        {
            particleGameObjects = new GameObject[vfx.particleObjects.Length];
            particleSystems = new ParticleSystem[vfx.particleObjects.Length][];

            for (int i = 0; i < vfx.particleObjects.Length; i++)
            {
                particleGameObjects[i] = Instantiate<GameObject>(vfx.particleObjects[i].particlePrefab);
                particleSystems[i] = particleGameObjects[i].GetComponentsInChildren<ParticleSystem>();
                // Parents to baseGameObject, which base.Start creates, so Initialize must run
                // after base.Start.
                particleGameObjects[i].transform.SetParent(baseGameObject.transform);
                particleGameObjects[i].transform.localPosition = Vector3.zero;
                SetVFXConfig(i);
            }

            InitAudio(vfx.vfXAudioClip, false);
            
            MaintainAudio(vfxAudio ,0.75f);

            // Only the renderer of the first system in the first prefab is read here, and the
            // direction offsets set later are written to this one material.
            particleMaterial = particleSystems[0][0].GetComponent<ParticleSystemRenderer>().material;
        }

        public override void Emit()
        {
            isEmitting = true;
            for (int i = 0; i < particleSystems.Length; i++)
                for (int j = 0; j < particleSystems[i].Length; j++)
                    particleSystems[i][j].Play();

            vfxAudio.Play();
        }

        public override void Stop()
        {
            isEmitting = false;
            for (int i = 0; i < particleSystems.Length; i++)
                for (int j = 0; j < particleSystems[i].Length; j++)
                    particleSystems[i][j].Stop();

            
            vfxAudio.Stop();
            PowerDestroy();
        }

        /// <summary>
        /// Runs once per start of movement, so the non-looping clip sounds again each time the
        /// character sets off. Each side selects an x offset a quarter of the texture width apart,
        /// from 0.25 for UP to 1 for DOWN, with y fixed at 1. NONE changes nothing.
        /// </summary>
        public override void OnRun(MovementSide movementSide)
        {
            if (isEmitting)
            {
                vfxAudio.Play();

                Debug.Log("..Runnnn");
                switch (movementSide)
                {
                    case MovementSide.UP:
                        particleMaterial.SetTextureOffset("_MainTex", new Vector2(0.25f, 1f));
                        return;
                    case MovementSide.LEFT:
                        particleMaterial.SetTextureOffset("_MainTex", new Vector2(0.5f, 1f));
                        return;
                    case MovementSide.RIGTH:
                        particleMaterial.SetTextureOffset("_MainTex", new Vector2(0.75f, 1f));
                        return;
                    case MovementSide.DOWN:
                        particleMaterial.SetTextureOffset("_MainTex", new Vector2(1f, 1f));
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

            vfx = Resources.Load<ParticleVFX>("Super Speed");

            if (vfx != null)
            {
                Initialize();
                vfx.onReload += OnReload;
            }
        }
        public override void Update()
        {
            base.Update();
            // Repeats the offset choice every frame while emitting, because BaseVFX calls OnRun
            // only when movement starts, not when the side changes mid-run.
            if (isEmitting)
            {
                
                switch (bMan.lastSide)
                {
                    case MovementSide.UP:
                        particleMaterial.SetTextureOffset("_MainTex", new Vector2(0.25f, 1f));
                        return;
                    case MovementSide.LEFT:
                        particleMaterial.SetTextureOffset("_MainTex", new Vector2(0.5f, 1f));
                        return;
                    case MovementSide.RIGTH:
                        particleMaterial.SetTextureOffset("_MainTex", new Vector2(0.75f, 1f));
                        return;
                    case MovementSide.DOWN:
                        particleMaterial.SetTextureOffset("_MainTex", new Vector2(1f, 1f));
                        return;
                }
            }
            
        }

        public void OnDestroy()
        {
            if (vfx != null)
                vfx.onReload -= OnReload;
        }

        /// <summary>
        /// Copies the playbackSpeed of entry index onto every system in row index. OnReload runs it
        /// for each entry so edited speeds reach the existing instances.
        /// </summary>
        private void SetVFXConfig(int index)
        {
            for (int i = 0; i < particleSystems[index].Length; i++)
            {
                particleSystems[index][i].playbackSpeed = vfx.particleObjects[index].playbackSpeed;
            }
        }

        private void OnReload()
        {
            for (int i = 0; i < vfx.particleObjects.Length; i++)
                SetVFXConfig(i);

        }
    }
}
