// Stand-in for Unity's AudioSource and AudioClip (engine not rebuilt): no sound device, state only.
namespace UnityEngine
{
    /// <summary>Blank clip placeholder (see Resources.Load).</summary>
    public sealed partial class AudioClip : Object
    {
        internal AudioClip() { }
    }

    public partial class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool mute;

        private bool m_Playing;

        /// <summary>True from Play on (clips have no length here).</summary>
        public bool isPlaying { get { return m_Playing; } }

        public void Play() { m_Playing = true; }
    }
}
