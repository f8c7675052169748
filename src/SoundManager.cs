using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Música y efectos del juego. Los clips se cargan de Resources/Sounds por su nombre; la música y
/// los efectos se silencian según las opciones del perfil.
/// </summary>
public class SoundManager : MonoBehaviour {
    private const string SOUNDS_PATH = "Sounds/";

    private static SoundManager m_Instance;
    public static SoundManager Instance {
        get {
            // Se crea la primera vez que se usa y se mantiene entre escenas.
            if (m_Instance == null) {
                GameObject go = new GameObject("SoundManager");
                m_Instance = go.AddComponent<SoundManager>();
                DontDestroyOnLoad(go);
            }
            return m_Instance;
        }
    }

    private AudioSource m_Music;
    private string m_MusicName;
    // Una fuente por efecto: repetir un efecto lo vuelve a empezar.
    private Dictionary<string, AudioSource> m_Sfx = new Dictionary<string, AudioSource>();

    void Awake() {
        m_Music = gameObject.AddComponent<AudioSource>();
        LoadVolumePrefs();
    }

    /// <summary>
    /// Un volumen negativo deja el volumen normal.
    /// </summary>
    public void PlaySfx(string sfxName, bool loop = false, float volume = -1f) {
        AudioClip clip = Resources.Load<AudioClip>(SOUNDS_PATH + sfxName);
        if (clip == null) {
            DebugUtils.LogWarning("SoundManager: no existe el efecto " + sfxName);
            return;
        }
        AudioSource source;
        if (!m_Sfx.TryGetValue(sfxName, out source)) {
            source = gameObject.AddComponent<AudioSource>();
            m_Sfx.Add(sfxName, source);
        }
        source.clip = clip;
        source.loop = loop;
        source.volume = volume < 0f ? 1f : volume;
        source.mute = !UserProfile.Instance.SFXEnabled;
        source.Play();
    }

    /// <summary>
    /// Si ya suena esa misma música no se vuelve a empezar.
    /// </summary>
    public void PlayMusic(string musicName, bool loop) {
        AudioClip clip = Resources.Load<AudioClip>(SOUNDS_PATH + musicName);
        if (clip == null) {
            DebugUtils.LogWarning("SoundManager: no existe la música " + musicName);
            return;
        }
        if (m_MusicName == musicName && m_Music.isPlaying) {
            return;
        }
        m_MusicName = musicName;
        m_Music.clip = clip;
        m_Music.loop = loop;
        m_Music.mute = !UserProfile.Instance.MusicEnabled;
        m_Music.Play();
    }

    /// <summary>
    /// Aplica las opciones de música y efectos del perfil a lo que ya suena.
    /// </summary>
    public void LoadVolumePrefs() {
        m_Music.mute = !UserProfile.Instance.MusicEnabled;
        bool sfxMuted = !UserProfile.Instance.SFXEnabled;
        foreach (AudioSource source in m_Sfx.Values) {
            source.mute = sfxMuted;
        }
    }
}
