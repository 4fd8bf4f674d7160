using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Plays every sound of the game. Clips are loaded from Resources by path without extension, such
/// as "UI/button"; an empty or unknown path plays nothing. One-shot effects, controllable music
/// (stopped by the id PlayMusic returns, or by path) and one background track each get their own
/// AudioSource on the manager's GameObject, which survives scene loads.
/// </summary>
public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// One AudioSource of the manager and what it plays now. guid is empty for one-shot effects.
    /// </summary>
    class SoundSource
    {
        public AudioSource source;
        public string path = string.Empty;
        public string guid = string.Empty;
        public float volume = 1f;
    }

    /// <summary>
    /// When none exists the getter creates one; Awake registers it, and the same call returns it.
    /// </summary>
    public static AudioManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                GameObject go = new GameObject("[AudioManager]");
                return go.AddComponent<AudioManager>();
            }
            return m_instance;
        }
    }
    private static AudioManager m_instance;

    private List<SoundSource> m_sources = new List<SoundSource>();
    private AudioSource m_bgSource;
    private float m_volume = 1f;
    /// <summary>
    /// Raised by StopAllMusic(true), so effects still waiting for their delay are dropped.
    /// </summary>
    private int m_effectGeneration = 0;

    /// <summary>
    /// Master level of the manager's own sources (RewardAds silences them around ads). It is
    /// separate from the sound switch, which works through AudioListener.volume.
    /// </summary>
    public float volume
    {
        get { return m_volume; }
        set
        {
            m_volume = value;
            foreach (SoundSource s in m_sources)
            {
                s.source.volume = s.volume * m_volume;
            }
            if (m_bgSource != null)
            {
                m_bgSource.volume = m_volume;
            }
        }
    }

    /// <summary>
    /// Duplicates placed in later scenes destroy themselves, keeping the first instance.
    /// </summary>
    void Awake()
    {
        if (m_instance != null)
        {
            Destroy(gameObject);
            return;
        }
        m_instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Plays a clip once after delay seconds.
    /// </summary>
    public void PlaySoundEffect(string path, float volume = 1f, float delay = 0f)
    {
        if (string.IsNullOrEmpty(path))
            return;

        if (delay > 0)
        {
            StartCoroutine(delayPlaySoundEffect(path, volume, delay, m_effectGeneration));
        }
        else
        {
            play(path, volume, false, string.Empty);
        }
    }

    IEnumerator delayPlaySoundEffect(string path, float volume, float delay, int generation)
    {
        yield return new WaitForSeconds(delay);
        if (generation == m_effectGeneration)
        {
            play(path, volume, false, string.Empty);
        }
    }

    /// <summary>
    /// Starts a clip that can be stopped later with StopMusicByGUID(returned id). Returns
    /// string.Empty, never null, when nothing plays. With stopSamePath, sources already playing this
    /// path are stopped first so the clip never overlaps itself.
    /// </summary>
    public string PlayMusic(string path, float volume = 1f, bool loop = false, bool stopSamePath = false)
    {
        if (string.IsNullOrEmpty(path))
            return string.Empty;

        if (stopSamePath)
        {
            StopMusicByPath(path);
        }

        string guid = System.Guid.NewGuid().ToString();
        if (!play(path, volume, loop, guid))
            return string.Empty;
        return guid;
    }

    /// <summary>
    /// An id whose clip already ended, or that was stopped before, matches nothing.
    /// </summary>
    public void StopMusicByGUID(string guid)
    {
        if (string.IsNullOrEmpty(guid))
            return;

        foreach (SoundSource s in m_sources)
        {
            if (s.guid.Equals(guid))
            {
                stop(s);
            }
        }
    }

    /// <summary>
    /// Stops every source of the manager (music or effect) playing this path.
    /// </summary>
    public void StopMusicByPath(string path)
    {
        if (string.IsNullOrEmpty(path))
            return;

        foreach (SoundSource s in m_sources)
        {
            if (s.source.isPlaying && s.path.Equals(path))
            {
                stop(s);
            }
        }
    }

    /// <summary>
    /// Stops all music started with PlayMusic. With stopEffects the playing one-shot effects stop
    /// too and effects still waiting for their delay are dropped. The background track keeps
    /// playing either way; the next page's PlayBgMusic decides about it.
    /// </summary>
    public void StopAllMusic(bool stopEffects)
    {
        if (stopEffects)
        {
            m_effectGeneration++;
        }

        foreach (SoundSource s in m_sources)
        {
            if (!s.guid.Equals(string.Empty) || stopEffects)
            {
                stop(s);
            }
        }
    }

    /// <summary>
    /// Switches the single background track. The same clip already playing is left running, so
    /// pages that share a track do not restart it.
    /// </summary>
    public void PlayBgMusic(AudioClip clip, bool loop = true)
    {
        if (clip == null)
            return;

        if (m_bgSource == null)
        {
            m_bgSource = gameObject.AddComponent<AudioSource>();
        }

        if (m_bgSource.clip == clip && m_bgSource.isPlaying)
            return;

        m_bgSource.Stop();
        m_bgSource.clip = clip;
        m_bgSource.loop = loop;
        m_bgSource.volume = m_volume;
        m_bgSource.Play();
        Debug.Log("music: " + clip.name);
    }

    /// <summary>
    /// The global sound switch: saves it and mutes or unmutes everything through the listener,
    /// the same way the launch page applies the saved value.
    /// </summary>
    public void OnAudioChange(bool isOn)
    {
        GameData.Instance.setAudioOn(isOn);
        AudioListener.volume = isOn ? 1 : 0;
    }

    bool play(string path, float volume, bool loop, string guid)
    {
        AudioClip clip = Resources.Load<AudioClip>(path);
        if (clip == null)
            return false;

        SoundSource s = getFreeSource();
        s.path = path;
        s.guid = guid;
        s.volume = volume;
        s.source.clip = clip;
        s.source.loop = loop;
        s.source.volume = volume * m_volume;
        s.source.Play();
        Debug.Log("sound: " + path);
        return true;
    }

    void stop(SoundSource s)
    {
        s.source.Stop();
        // Clearing the id keeps a later StopMusicByGUID from stopping whatever reuses this source.
        s.guid = string.Empty;
        s.path = string.Empty;
    }

    /// <summary>
    /// Reuses a source whose clip has finished; a new one is added only when all are busy.
    /// </summary>
    SoundSource getFreeSource()
    {
        foreach (SoundSource s in m_sources)
        {
            if (!s.source.isPlaying)
            {
                return s;
            }
        }

        SoundSource added = new SoundSource();
        added.source = gameObject.AddComponent<AudioSource>();
        m_sources.Add(added);
        return added;
    }
}
