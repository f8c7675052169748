// Stand-in for Unity's AudioSource and AudioClip (engine not rebuilt): no sound device, state only.
namespace UnityEngine
{
    /// <summary>Blank clip placeholder (see Resources.Load).</summary>
    public sealed partial class AudioClip : Object
    {
        internal AudioClip() { }
        public float length { get { return 0f; } }
    }

    public partial class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;

        private bool m_Playing;

        /// <summary>True from Play until Stop or Pause (clips have no length here).</summary>
        public bool isPlaying { get { return m_Playing; } }

        /// <summary>Stand-in: how many one-shots were played and the last clip, for the host and tests.</summary>
        public int oneShotCount { get; private set; }
        public AudioClip lastOneShot { get; private set; }

        public void Play() { m_Playing = true; }
        public void Stop() { m_Playing = false; }
        public void Pause() { m_Playing = false; }
        public void UnPause() { m_Playing = true; }
        public void PlayOneShot(AudioClip clip) { oneShotCount++; lastOneShot = clip; }
        public void PlayOneShot(AudioClip clip, float volumeScale) { PlayOneShot(clip); }
    }
}
