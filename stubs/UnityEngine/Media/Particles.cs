// Stand-in for Unity's ParticleSystem (no engine here): plain data holders, nothing is drawn; a system plays from Play until Stop or its duration.
namespace UnityEngine
{
    public enum ParticleSystemEmissionType { Time, Distance }

    public class ParticleSystem : Component
    {
        const float Duration = 1;
        bool playing, emissionEnabled = true;
        float startedAt;
        ParticleSystemEmissionType emissionType;
        float emissionRate = 10, shapeAngle = 25;
        public Color startColor = Color.white;
        public float playbackSpeed = 1;

        public struct EmissionModule
        {
            internal ParticleSystem ps;
            public bool enabled { get => ps.emissionEnabled; set => ps.emissionEnabled = value; }
            public ParticleSystemEmissionType type { get => ps.emissionType; set => ps.emissionType = value; }
            public float rate { get => ps.emissionRate; set => ps.emissionRate = value; }
        }

        public struct ShapeModule
        {
            internal ParticleSystem ps;
            public float angle { get => ps.shapeAngle; set => ps.shapeAngle = value; }
        }

        public EmissionModule emission => new EmissionModule { ps = this };
        public ShapeModule shape => new ShapeModule { ps = this };
        /// <summary>
        /// Playing ends after one second of playback here, whether or not the system loops; in
        /// Unity a looping system, the default, keeps playing until stopped.
        /// </summary>
        public bool isPlaying => playing && (Time.time - startedAt) * playbackSpeed < Duration;

        public void Play()
        {
            playing = true;
            startedAt = Time.time;
        }
        public void Stop() => playing = false;
        public void Clear() { }
    }

    public class ParticleSystemRenderer : Renderer
    {
    }
}
