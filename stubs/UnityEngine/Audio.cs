// Stand-in for the Unity engine: AudioClip, AudioSource and AudioListener (no sound is played; state only).
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        /// <summary>
        /// Every clip lasts one second in this stub, while Unity's length is the clip's real
        /// duration.
        /// </summary>
        internal float m_length = 1f;

        internal AudioClip(string name) { m_name = name; }

        public float length { get { return m_length; } }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;

        // Playback runs on unscaled time, as real audio ignores Time.timeScale.
        [System.NonSerialized] bool m_playing;
        [System.NonSerialized] float m_startedAt;

        float Elapsed { get { return Time.unscaledTime - m_startedAt; } }

        public bool isPlaying
        {
            get
            {
                if (!m_playing) return false;
                if (loop) return true;
                float len = clip != null ? clip.length : 0f;
                return Elapsed < len;
            }
        }

        public float time
        {
            get
            {
                if (!m_playing) return 0f;
                float len = clip != null ? clip.length : 0f;
                float t = Elapsed;
                if (len <= 0f) return 0f;
                return loop ? t % len : (t < len ? t : len);
            }
            set { m_startedAt = Time.unscaledTime - value; }
        }

        /// <summary>
        /// Play only records the start time and makes no sound, unlike Unity, which plays the clip.
        /// </summary>
        public void Play()
        {
            m_playing = true;
            m_startedAt = Time.unscaledTime;
        }

        public void Stop()
        {
            m_playing = false;
        }
    }

    public sealed class AudioListener : Behaviour
    {
        static float s_volume = 1f;

        public static float volume
        {
            get { return s_volume; }
            set { s_volume = value; }
        }
    }
}
