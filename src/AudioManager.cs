/*
 * Keeps one looping background-music AudioSource and one one-shot effect AudioSource, each fed
 * from its own string-keyed clip dictionary. Awake sets up both sources and fills the dictionaries
 * from the inspector lists. Later Add calls extend the dictionaries, and Play calls either look a
 * clip up by key or take one directly. The static Instance stays null until Awake has run, so
 * callers on other objects depend on this object waking first.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour
{
    private static AudioManager instance;

    public AudioSource _bgmPlayer;
    public AudioSource _soundPlayer;

    public List<AudioClip> _bgmList;
    public List<AudioClip> _soundList;

    public AudioClip _playOnBgm;

    private Dictionary<string, AudioClip> _bgms = new Dictionary<string, AudioClip>();
    private Dictionary<string, AudioClip> _sounds = new Dictionary<string, AudioClip>();

    public static AudioManager Instance
    {
        get
        {
            return instance;
        }
    }

    void Awake()
    {
        // Assigned unconditionally, so a second AudioManager waking later replaces the first as
        // Instance.
        instance = this;

        _bgmPlayer.minDistance = 0f;
        _bgmPlayer.maxDistance = 1f;
        _bgmPlayer.loop = true;

        _soundPlayer.minDistance = 0f;
        _soundPlayer.maxDistance = 1f;
        _soundPlayer.loop = false;

        // Clips are keyed by their asset name, so when two listed clips share a name, the first is
        // kept and the second is only logged.
        if (_bgmList.Count > 0)
        {
            for (int i = 0; i < _bgmList.Count; i++)
            {
                AddBgm(_bgmList[i].name, _bgmList[i]);
            }
        }

        if (_soundList.Count > 0)
        {
            for (int i = 0; i < _soundList.Count; i++)
            {
                AddSound(_soundList[i].name, _soundList[i]);
            }
        }

        if (_playOnBgm != null)
        {
            _bgmPlayer.clip = _playOnBgm;
            _bgmPlayer.Play();
        }
    }

    /// <summary>
    /// A duplicate key never overwrites: the existing clip stays and the call only logs. The string
    /// overload does the same after loading the clip from a Resources path.
    /// </summary>
    public void AddBgm(string key, AudioClip clip)
    {
        if (!_bgms.ContainsKey(key))
            _bgms.Add(key, clip);
        else
            Debug.Log("Duplication Bgm key1 : " + key);
    }

    public void AddBgm(string key, string soundPath)
    {
        if (!_bgms.ContainsKey(key))
        {
            AudioClip clip = Resources.Load(soundPath) as AudioClip;
            _bgms.Add(key, clip);
        }
        else
            Debug.Log("Duplication Bgm key2 : " + key);
    }

    public void AddSound(string key, AudioClip clip)
    {
        if (!_sounds.ContainsKey(key))
            _sounds.Add(key, clip);
        else
            Debug.Log("Duplication Sound key1 : " + key);
    }

    public void AddSound(string key, string soundPath)
    {
        if (!_sounds.ContainsKey(key))
        {
            AudioClip clip = Resources.Load(soundPath) as AudioClip;
            _sounds.Add(key, clip);
        }
        else
            Debug.Log("Duplication Sound key2 : " + key);
    }

    public void SetBgmVolume(float volume)
    {
        _bgmPlayer.volume = volume;
    }

    public void SetSoundVolume(float volume)
    {
        _soundPlayer.volume = volume;
    }

    public void PlayBgm(string key)
    {
        if (_bgms.ContainsKey(key))
        {
            _bgmPlayer.clip = _bgms[key];
            _bgmPlayer.Play();
        }
        else
            Debug.Log("No exist bgm key : " + key);
    }
    public void PlayBgm(AudioClip clip)
    {
        _bgmPlayer.clip = clip;
        _bgmPlayer.Play();
    }

    /// <summary>
    /// A Dictionary has no index, so the enumeration is walked until the counter matches the random
    /// pick. With 3 clips, Range(0, 3) yields 0, 1 or 2, and that entry plays. With no clips, Range
    /// returns 0, the loop body never runs and nothing plays.
    /// </summary>
    public void PlayRandomBgm()
    {
        int rand = UnityEngine.Random.Range(0, _bgms.Count);

        int ind = 0;
        foreach (var pair in _bgms)
        {
            if (rand == ind)
            {
                _bgmPlayer.clip = pair.Value;
                _bgmPlayer.Play();
                break;
            }
            ind++;
        }
    }

    /// <summary>
    /// An unknown key falls back to BundleLoader under "Sound/" + key, and the result is cached
    /// under that key. Only the first request for such a clip goes through the loader.
    /// </summary>
    public void PlaySound(string key)
    {
        if (_sounds.ContainsKey(key))
        {
            _soundPlayer.PlayOneShot(_sounds[key]);
        }
        else
        {
            AudioClip clip = BundleLoader.Load<AudioClip>("Sound/" + key, "prefab");
            _soundPlayer.PlayOneShot(clip);
            _sounds.Add(key, clip);
        }
    }
    public void PlaySound(AudioClip clip)
    {
        _soundPlayer.PlayOneShot(clip);
    }
}
