// Stand-in for the Unity engine's AudioClip, AudioSource and AudioListener: no sound is made;
// a source keeps its clip, volume, mute, loop and whether it is playing.
namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool mute { get; set; }
        public bool loop { get; set; }

        // Nothing ends the sound on its own: a source plays until stopped or paused.
        public bool isPlaying { get; private set; }

        public void Play() { if (clip != null) isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip) { }
    }

    public class AudioListener : Behaviour { }
}
