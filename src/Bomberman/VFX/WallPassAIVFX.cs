/*
 * Wall-pass effect tinted with the character's own color. Initialize builds every prefab of the
 * Wall PassAI ParticleVFX asset under bMan.specialPowers, recolors their particles with the player
 * color from AnimationManager, and then calls Emit at once. Emit plays the particles and a quiet
 * looping sound, and switches the character sprite to the Sprites/Icy shader in half-transparent
 * player color. Stop restores white and Sprites/Default.
 */
using UnityEngine;
using Bomberman.VFX;

namespace Bomberman.VFX
{
    public class WallPassAIVFX : BaseVFX
    {
        public ParticleVFX vfx;
        private GameObject[] particleGameObjects;
        private ParticleSystem[][] particleSystems;
        private ParticleSystem.EmissionModule emissionModule;
        private float stickParticleXPos;

        private SpriteRenderer thisSpriteRenderer;
        private Color spriteColor;
        private Color playerColor;

        public override void Initialize()
        {
            particleGameObjects = new GameObject[vfx.particleObjects.Length];
            particleSystems = new ParticleSystem[vfx.particleObjects.Length][];

            playerColor = AnimationManager.Instance.GetPlayerAnimConfig(bMan.playerType).playerColor;

            for (int i = 0; i < vfx.particleObjects.Length; i++)
            {
                particleGameObjects[i] = Instantiate<GameObject>(vfx.particleObjects[i].particlePrefab);
                particleSystems[i] = particleGameObjects[i].GetComponentsInChildren<ParticleSystem>();
                particleGameObjects[i].transform.SetParent(bMan.specialPowers);
                particleGameObjects[i].transform.localPosition = Vector3.zero;
                SetVFXConfig(i, playerColor);
            }

            InitAudio(vfx.vfXAudioClip, true);
            MaintainAudio(vfxAudio, 0.1f);

            // The effect starts as soon as Start initializes it, with no separate Emit call
            // needed.
            Emit();
        }

        public override void Emit()
        {
            isEmitting = true;
            for (int i = 0; i < particleSystems.Length; i++)
                for (int j = 0; j < particleSystems[i].Length; j++)
                    particleSystems[i][j].Play();
            
            // Color is a struct, so only this copy gets alpha 0.5 and playerColor keeps its own
            // alpha.
            Color c = playerColor;
            c.a = 0.5f;
            thisSpriteRenderer.material.shader = Shader.Find("Sprites/Icy");
            thisSpriteRenderer.color = c;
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

            vfx = Resources.Load<ParticleVFX>("Wall PassAI");
            // Fetched before Initialize runs, because Initialize ends in Emit, which writes to
            // this renderer.
            thisSpriteRenderer = GetComponent<SpriteRenderer>();

            if (vfx != null)
            {
                Initialize();
                vfx.onReload += OnReload;
            }

            
        }

        public override void Update()
        {
            base.Update();
        }

        public void OnDestroy()
        {
            if (vfx != null)
                vfx.onReload -= OnReload;
        }

        /// <summary>
        /// Keeps each system's own start alpha and replaces only its RGB with c. Example: with c =
        /// (1, 0, 0, 1) and a system whose start alpha is 0.3, the result is (1, 0, 0, 0.3).
        /// </summary>
        private void SetVFXConfig(int index, Color c)
        {
            for (int i = 0; i < particleSystems[index].Length; i++)
            {
                particleSystems[index][i].playbackSpeed = vfx.particleObjects[index].playbackSpeed;
                c.a = particleSystems[index][i].startColor.a;
                particleSystems[index][i].startColor = c ;
            }
        }

        private void OnReload()
        {
            // The reload tint is white, so the particles lose the player color but keep their
            // alphas.
            for (int i = 0; i < vfx.particleObjects.Length; i++)
                SetVFXConfig(i, Color.white);

        }

    }
}
