// Stand-in for Unity's audio (UnityEngine.AudioClip and AudioSource): the clips are blank, and a
// source prints what starts and stops playing.
namespace UnityEngine
{
    public sealed class AudioClip : Object { }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            EngineLoop.Show("audio play " + clip.name + (loop ? " (loop)" : ""));
        }

        public void Stop()
        {
            if (!isPlaying) return;
            isPlaying = false;
            EngineLoop.Show("audio stop " + clip.name);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            EngineLoop.Show("audio sound " + clip.name);
        }
    }
}
