/*
 * Plays AudioClips by name from a Resources folder, reusing a pool of child AudioSource objects.
 * The clip dictionary is filled on first access with every clip under soundResourcePath, keyed by
 * clip name. Play takes any source that is not playing or adds a new one. Stop and StopFadeOut act
 * on the first source currently playing the named clip. The fade coroutines change volume once per
 * frame over the given time. ClearCache destroys idle sources and keeps only the playing ones in
 * the pool.
 */
using UnityEngine;

using System.Linq;
using System.Collections;
using System.Collections.Generic;

public sealed class SoundManager :
SingletonMonoBehaviour<SoundManager>
{
    //
    // Field
    //

    /// <summary>
    /// サウンドリソースのパス
    /// </summary>
    [SerializeField] string soundResourcePath = "Sounds";

    /// <summary>
    /// AudioSourceのキャッシュ
    /// </summary>
    List<AudioSource> audioSourceList = new List<AudioSource>();

    /// <summary>
    /// AudioClipの辞書
    /// </summary>
    Dictionary<string, AudioClip> _audioClips;

    Dictionary<string, AudioClip> AudioClips
    {
        get
        {
            if (_audioClips == null)
            {
                // Loaded once and keyed by clip name. Two clips sharing a name under the path make
                // ToDictionary throw.
                _audioClips = Resources.LoadAll<AudioClip>(soundResourcePath).ToDictionary(a => a.name, a => a);
            }
            return _audioClips;
        }
    }

    //
    // Private
    //

    /// <summary>
    /// AudioSourceを取得
    /// キャッシュがなければ生成する
    /// </summary>
    AudioSource GetAudioSource()
    {
        // The first idle source is reused, and Play then overwrites its clip, volume and loop
        // settings.
        AudioSource source = audioSourceList.Find(a => !a.isPlaying);
        if (source != null)
        {
            return source;
        }

        GameObject obj = new GameObject("AudioSource");
        obj.transform.SetParent(transform);
        AudioSource newSource = obj.AddComponent<AudioSource>();
        audioSourceList.Add(newSource);

        return newSource;
    }

    /// <summary>
    /// AudioSourceをキャッシュから取得する
    /// </summary>
    /// <param name="clipname">AudioClip 名</param>
    /// <returns>このクリップを再生中のものがキャッシュの中から見つからなかった場合は null を返す</returns>
    AudioSource GetAudioSourceFromListByClipName(string clipname)
    {
        return audioSourceList.Find(a => a.clip.name == clipname && a.isPlaying);
    }

    /// <summary>
    /// AudioClipを取得する
    /// </summary>
    /// <param name="clipname">AudioClip 名</param>
    /// <returns>見つからなかった場合は null を返す</returns>
    AudioClip GetAudioClip(string clipname)
    {
        AudioClip clip = null;
        AudioClips.TryGetValue(clipname, out clip);
        return clip;
    }

    IEnumerator FadeInCoroutine(AudioSource source, float fadetime, float volume)
    {
        float dt = 0f;

        while (dt < fadetime)
        {
            // Volume rises linearly from 0. With fadetime 2 and volume 0.8, it reaches 0.4 after 1
            // second. A fadetime of 0 or less skips the loop and sets the final volume at once.
            source.volume = dt / fadetime * volume;
            yield return null;
            dt += Time.deltaTime;
        }

        source.volume = volume;
    }

    IEnumerator FadeOutCoroutine(AudioSource source, float fadetime)
    {
        float prevVolume = source.volume;
        float dt = 0f;

        while (dt < fadetime)
        {
            // Volume scales down from its value when the fade started. With prevVolume 1 and
            // fadetime 2, it is 0.75 after 0.5 seconds. The source is stopped once the loop ends.
            source.volume = (1f - dt / fadetime) * prevVolume;
            yield return null;
            dt += Time.deltaTime;
        }

        source.Stop();
    }

    public AudioSource Play(string clipname)
    {
        return Play(clipname, false, 1f);
    }

    public AudioSource Play(string clipname, bool isLoop)
    {
        return Play(clipname, isLoop, 1f);
    }

    public AudioSource Play(string clipname, bool isLoop, float volume)
    {
        AudioClip clip = GetAudioClip(clipname);
        // An unknown clip name returns null, and PlayFadeIn checks for that before starting a
        // fade.
        if (clip == null)
        {
            return null;
        }

        AudioSource source = GetAudioSource();
        source.clip = clip;
        source.volume = volume;
        source.loop = isLoop;
        source.Play();

        return source;
    }

    public AudioSource PlayFadeIn(string clipname, float fadetime)
    {
        return PlayFadeIn(clipname, fadetime, false, 1f);
    }

    public AudioSource PlayFadeIn(string clipname, float fadetime, bool isLoop)
    {
        return PlayFadeIn(clipname, fadetime, isLoop, 1f);
    }

    public AudioSource PlayFadeIn(string clipname, float fadetime, bool isLoop, float volume)
    {
        // The source starts at volume 0 so FadeInCoroutine can raise it toward the requested
        // volume.
        AudioSource source = Play(clipname, isLoop, 0f);
        if (source != null)
        {
            StartCoroutine(FadeInCoroutine(source, fadetime, volume));
        }
        return source;
    }

    public void Stop(string clipname)
    {
        // Finds the first source playing this clip; an idle one still holding it is passed over.
        AudioSource source = GetAudioSourceFromListByClipName(clipname);
        if (source != null && source.isPlaying)
        {
            source.Stop();
        }
    }

    public void StopFadeOut(string clipname, float fadetime)
    {
        AudioSource source = GetAudioSourceFromListByClipName(clipname);
        if (source != null && source.isPlaying)
        {
            StartCoroutine(FadeOutCoroutine(source, fadetime));
        }
    }

    public void StopAll()
    {
        foreach (AudioSource source in audioSourceList)
        {
            if (source.isPlaying)
            {
                source.Stop();
            }
        }
    }

    /// <summary>
    /// キャッシュから再生していないオブジェクトを削除する
    /// </summary>
    public void ClearCache()
    {
        // The query is lazy, so it runs during this loop, before the list is reassigned. The next
        // line then keeps only the sources still playing.
        var audios = audioSourceList.Where(a => !a.isPlaying);
        foreach (var a in audios)
        {
            Destroy(a.gameObject);
        }

        audioSourceList = audioSourceList.Where(a => a.isPlaying).ToList();
    }
}
