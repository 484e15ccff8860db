/*
 * Plays sound effects and background music from AudioSource templates found in the scene under
 * fixed paths. Awake indexes the SE templates and the BGM slots by name. Each SE request clones a
 * template under the "Instance" child and scales its volume by the SE and master levels. BGM plays
 * directly on a fixed slot source, with a clip loaded from Resources. The static volume levels are
 * shared by every call, and every lookup goes through the singleton instance, so Awake must have
 * run before any static method is used.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;

public class AudioManager : Singleton<AudioManager>
{
    /// <summary>
    /// Parent transform for cloned SE objects. Awake finds it as the child named "Instance".
    /// </summary>
    static Transform instance;

    Dictionary<string, AudioSource> seSources = new Dictionary<string, AudioSource>();
    Dictionary<string, AudioSource> bgmSources = new Dictionary<string, AudioSource>();

    void Awake()
    {
        // SE用audioSource取得
        AudioSource[] audioSourcesSE = GameObject.Find("/System/Sounds/SE").GetComponentsInChildren<AudioSource>(true);

        foreach(AudioSource audioSource in audioSourcesSE)
        {
            // The key is the object name minus its first four characters. A name shorter than four
            // characters makes Substring throw, and two objects with the same remainder make Add
            // throw on the duplicate key.
            string name = audioSource.name.Substring(4);
            seSources.Add(name, audioSource);
        }

        // BGM用audioSource取得
        AudioSource[] audioSourcesBGM = GameObject.Find("/System/Sounds/BGM").GetComponentsInChildren<AudioSource>(true);

        foreach(AudioSource audioSource in audioSourcesBGM)
        {
            // BGM keys drop only the first two characters. The resulting key is the slot name that
            // f_PlayBGM and f_StopBGM look up.
            string name = audioSource.name.Substring(2);
            bgmSources.Add(name, audioSource);
        }

        instance = transform.Find("Instance");

        // The volumes are static, so every Awake resets them to full level for all callers.
        masterVolume = 1f;
        bgmVolume = 1f;
        seVolume = 1f;
    }

    public static float masterVolume
    {
        get;
        set;
    }

    public static float bgmVolume
    {
        get;
        set;
    }

    public static float seVolume
    {
        get;
        set;
    }

    /// <summary>
    /// SE再生
    /// </summary>
    public static AudioSource f_PlaySE(string _seName, float _volume = 1f)
    {
        return f_PlaySE(_seName, null, _volume);
    }

    public static AudioSource f_PlaySE(string _seName, Transform _parent, float _volume = 1f)
    {
        // A zero or negative SE volume skips the clone-and-play path and returns null, the same
        // result as an unknown name.
        if(seVolume <= 0f)
        {
            return null;
        }

        // AudioSource 取得
        AudioSource src = f_GetSEAudioSource(_seName); 

        if(src == null)
        {
            return null;
        }

        // The template is cloned so that overlapping plays of the same effect each get their own
        // AudioSource.
        GameObject newSE = (GameObject)Instantiate(src.gameObject);
        newSE.transform.SetParent(instance);
        // The parent's world position is assigned as a local position under the Instance
        // transform.
        newSE.transform.localPosition= _parent == null ? Vector3.zero : _parent.position;
        newSE.transform.localEulerAngles = Vector3.zero;
        newSE.transform.localScale= Vector3.one;

        src = newSE.GetComponent<AudioSource>();
        // Example: _volume 0.5, seVolume 0.8 and masterVolume 1 give 0.4.
        src.volume = _volume * seVolume * masterVolume;
        src.Play();

        // Looping clones stay alive after they play. Only one-shot clones are destroyed, once the
        // clip length has elapsed.
        if(!src.loop)
        {
            Destroy(newSE, src.clip.length);
        }

        return src;
    }

    /// <summary>
    /// BGM再生
    /// </summary>
    public static bool f_PlayBGM(string _slot, string _bgm_name, float _volume = 1f, float _fade_time = 0f, bool _force = false)
    {        
        AudioSource src = f_GetBGMAudioSource(_slot);

        if(src == null)
        {
            return false;
        }

        // A slot whose clip already has the requested name returns true without restarting, unless
        // _force is set. In that case the volume is not reapplied either.
        if(!_force && src.clip != null && src.clip.name == _bgm_name)
        {
            return true;
        }

        src.clip = (AudioClip)Resources.Load("Sounds/BGM/" + _bgm_name);
        src.volume = _volume * bgmVolume  * masterVolume ;
        src.Play();

        Debug.Log("play bgm :" + src.name + " :" + _bgm_name);
        return true;
    }


    /// <summary>
    /// BGM停止
    /// </summary>
    public static bool f_StopBGM(string _slot, float _fade_time = 0f)
    {
        AudioSource src = f_GetBGMAudioSource(_slot);

        if(src == null)
        {
            return false;
        }

        Debug.Log("stop bgm :" + src.name + "\n");

        src.Stop();

        return true;
    }

    /// <summary>
    /// SEのAudioSource取得
    /// </summary>
    public static AudioSource f_GetSEAudioSource(string _seName)
    {
        if(_seName == null || _seName == string.Empty || _seName == "None")
        {
            return null;
        }

        if(!Singleton<AudioManager>.Instance.seSources.ContainsKey(_seName))
        {
            Debug.LogError("failed: play se " + _seName + "\n");

            return null;
        }

        return Singleton<AudioManager>.Instance.seSources[_seName];
    }

    /// <summary>
    /// BGMのAudioSource取得
    /// </summary>
    public static AudioSource f_GetBGMAudioSource(string _slot)
    {
        if(!Singleton<AudioManager>.Instance.bgmSources.ContainsKey(_slot))
        {
            Debug.LogError("failed: play bgm slot:" + _slot + "\n");

            return null;
        }

        return Singleton<AudioManager>.Instance.bgmSources[_slot];
    }

    /// <summary>
    /// Volume更新
    /// </summary>
    public static void f_UpdateVolume()
    {
        // Only BGM sources are updated here, because SE volumes are fixed when each clone plays.
        // The new level replaces any per-call _volume factor that f_PlayBGM applied.
        foreach(AudioSource src in Singleton<AudioManager>.Instance.bgmSources.Values)
        {
            src.volume = bgmVolume  * masterVolume;
        }
    }
}
