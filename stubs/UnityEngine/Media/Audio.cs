// Stand-in for Unity's audio (no engine here): plain data holders, nothing is heard; a source plays from Play until Stop or its clip's end.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        bool playing;
        float startedAt;
        public AudioClip clip;
        public float volume = 1, spatialBlend;
        public bool loop, playOnAwake = true;

        public bool isPlaying => playing && (loop || clip.length <= 0 || Time.time - startedAt < clip.length);
        public void Play()
        {
            playing = clip != null;
            startedAt = Time.time;
        }
        public void Stop() => playing = false;
        public void PlayOneShot(AudioClip clip, float volumeScale = 1) { }
    }
}
