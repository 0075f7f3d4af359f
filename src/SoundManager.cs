using System.Collections.Generic;
using UnityEngine;
using CalriRio;

/// <summary>
/// Plays sound effects and the music of each part of the game ("connection": Main, Battle,
/// Victory). Clips load from Resources/Sounds/; sound effects are skipped and the music is muted
/// while the settings turn them off.
/// </summary>
public static class SoundManager
{
    const string PATH_SFX = "Sounds/SFX/";
    const string PATH_MUSIC = "Sounds/Music/";
    const string PATH_GROUPS = "Sounds/Groups/";

    static GameObject _rootGO;
    static AudioSource _musicSource;
    static readonly Dictionary<string, AudioClip> _clipDict = new Dictionary<string, AudioClip>();

    static SoundManager()
    {
        SettingManager.musicToggledEvent += OnMusicToggled;
    }

    public static AudioSource PlaySFX(string clipName, bool looping = false, float delay = 0f, float volume = float.MaxValue, float pitch = float.MaxValue, Vector3 location = default(Vector3))
    {
        return PlaySFX(LoadClip(PATH_SFX + clipName), looping, delay, volume, pitch, location);
    }

    /// <summary>
    /// volume and pitch of float.MaxValue mean the clip's own (1). Returns the playing source, or
    /// null when sound is off or there is no clip. A one-shot source removes itself when done.
    /// </summary>
    public static AudioSource PlaySFX(AudioClip clip, bool looping = false, float delay = 0f, float volume = float.MaxValue, float pitch = float.MaxValue, Vector3 location = default(Vector3))
    {
        if (clip == null || !SettingManager.isSoundEnabled)
            return null;

        GameObject go = new GameObject("SFX " + clip.name);
        go.transform.SetParent(root.transform);
        go.transform.position = location;
        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = clip;
        source.loop = looping;
        source.volume = volume == float.MaxValue ? 1f : volume;
        source.pitch = pitch == float.MaxValue ? 1f : pitch;
        source.PlayDelayed(delay);
        if (!looping)
            Object.Destroy(go, delay + clip.length);
        return source;
    }

    public static void StopSFXObject(AudioSource source)
    {
        if (source == null)
            return;

        source.Stop();
        Object.Destroy(source.gameObject);
    }

    /// <summary>
    /// A random clip of the group's folder, or null when the group has none.
    /// </summary>
    public static AudioClip LoadFromGroup(string groupName)
    {
        AudioClip[] clips = Resources.LoadAll<AudioClip>(PATH_GROUPS + groupName);
        if (clips == null || clips.Length == 0)
            return null;
        return clips[Random.Range(0, clips.Length)];
    }

    /// <summary>
    /// Switches the looping music to the connection's track; the same track keeps playing.
    /// </summary>
    public static void PlayConnection(string connectionName)
    {
        AudioClip clip = LoadClip(PATH_MUSIC + connectionName);
        if (_musicSource == null)
        {
            _musicSource = root.AddComponent<AudioSource>();
            _musicSource.loop = true;
        }
        _musicSource.mute = !SettingManager.isMusicEnabled;
        if (_musicSource.clip == clip && _musicSource.isPlaying)
            return;

        _musicSource.clip = clip;
        _musicSource.Play();
    }

    static void OnMusicToggled(bool isEnabled)
    {
        if (_musicSource != null)
            _musicSource.mute = !isEnabled;
    }

    static AudioClip LoadClip(string path)
    {
        AudioClip clip;
        if (!_clipDict.TryGetValue(path, out clip) || clip == null)
        {
            clip = Resources.Load<AudioClip>(path);
            _clipDict[path] = clip;
        }
        return clip;
    }

    static GameObject root
    {
        get
        {
            if (_rootGO == null)
            {
                _rootGO = new GameObject("SoundManager");
                Object.DontDestroyOnLoad(_rootGO);
            }
            return _rootGO;
        }
    }
}
