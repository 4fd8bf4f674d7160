// Stand-in for the Unity engine: Renderer, SpriteRenderer, MeshRenderer, ParticleSystem, CanvasGroup and Rendering.BlendMode.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer
    {
    }

    // Emits nothing; it only keeps the playing state. A played system stops by itself after its
    // duration (scaled time). With playOnAwake it counts as started when first looked at in the scene.
    public sealed class ParticleSystem : Component
    {
        public bool playOnAwake = true;
        internal float m_duration = 1f;

        // Playing state is not copied by Instantiate: a clone starts afresh.
        [System.NonSerialized] bool m_touched;
        [System.NonSerialized] bool m_playing;
        [System.NonSerialized] float m_startedAt;

        public float duration { get { return m_duration; } }

        void AutoPlay()
        {
            if (m_touched) return;
            if (!playOnAwake || !gameObject.InScene || !gameObject.activeInHierarchy) return;
            m_touched = true;
            m_playing = true;
            m_startedAt = Time.time;
        }

        public bool isPlaying
        {
            get
            {
                AutoPlay();
                if (m_playing && Time.time - m_startedAt >= m_duration) m_playing = false;
                return m_playing;
            }
        }

        public bool isStopped { get { return !isPlaying; } }

        public void Play()
        {
            m_touched = true;
            m_playing = true;
            m_startedAt = Time.time;
        }

        public void Stop()
        {
            m_touched = true;
            m_playing = false;
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }
}

namespace UnityEngine.Rendering
{
    public enum BlendMode
    {
        Zero = 0,
        One = 1,
        DstColor = 2,
        SrcColor = 3,
        OneMinusDstColor = 4,
        SrcAlpha = 5,
        OneMinusSrcColor = 6,
        DstAlpha = 7,
        OneMinusDstAlpha = 8,
        SrcAlphaSaturate = 9,
        OneMinusSrcAlpha = 10,
    }
}
