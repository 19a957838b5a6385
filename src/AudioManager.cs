using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays sound effects on an AudioSource of the given object and music on the manager's own.
/// A sound name is a DB_Audio row's AudioName; its Path is the clip.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance;

    void Awake()
    {
        Instance = this;
    }

    public void PlayEffects(GameObject _obj, string _name)
    {
        Play(_obj, _name, false, 1f, false, true);
    }

    public void PlayEffects(GameObject _obj, string _name, float _volume)
    {
        Play(_obj, _name, false, _volume, false, true);
    }

    /// <summary>
    /// Plays the named sound on _obj, looping (engine and flight sounds).
    /// </summary>
    public void PlaylongEffects(GameObject _obj, string _name, float _volume)
    {
        Play(_obj, _name, false, _volume, true, true);
    }

    /// <summary>
    /// Plays the clip at _path on _obj now, looping when _loop is set.
    /// </summary>
    public void PlayEffectsByPath(GameObject _obj, string _path, bool _loop)
    {
        Play(_obj, _path, true, 1f, _loop, true);
    }

    /// <summary>
    /// Puts the clip at _path on _obj as a looping sound; it plays now only when _play is set,
    /// otherwise it is set up for later and left stopped.
    /// </summary>
    public void PlayEffectsByPathLoop(GameObject _obj, string _path, bool _play)
    {
        Play(_obj, _path, true, 1f, true, _play);
    }

    /// <summary>
    /// Plays the named music on the manager's own AudioSource, looping.
    /// </summary>
    public void PlayMusic(string _name)
    {
        Play(gameObject, _name, false, 1f, true, true);
    }

    /// <summary>
    /// Sets the clip (a path, or a DB_Audio name) on an AudioSource of _obj, adding one when it has
    /// none, then plays or stops it. An unknown name is logged and plays nothing; while the "Sound"
    /// setting is 0 (or unsaved) nothing is set up.
    /// </summary>
    private void Play(GameObject _obj, string _clip, bool _isPath, float _volume, bool _loop, bool _play)
    {
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            return;
        }
        string path = _clip;
        if (!_isPath)
        {
            List<DB_Audio> rows = UIShopData.Manager.Query<DB_Audio>("SELECT * FROM DB_Audio WHERE AudioName = ?", _clip);
            if (rows.Count == 0)
            {
                Debug.LogError("AudioManager: no sound named " + _clip);
                return;
            }
            path = rows[0].Path;
        }

        AudioSource source = _obj.GetComponent<AudioSource>();
        if (source == null)
        {
            source = _obj.AddComponent<AudioSource>();
        }
        source.clip = Resources.Load<AudioClip>(path);
        source.volume = _volume;
        source.loop = _loop;
        if (_play)
        {
            source.Play();
        }
        else
        {
            source.Stop();
        }
    }
}
