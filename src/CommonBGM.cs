/*
 * Plays one background track at a time on the AudioSource of the object named "CommonBGM",
 * choosing the clip by a BGM number. The scene index in OnLevelWasLoaded, ChangeBGM, or NextBGM
 * after a delay stores that number in _currentBGMNo and then starts FadeOut. FadeOut lowers the
 * volume over ten frames, stops, loads the matching clip and plays it. Update watches the BGM
 * option and reruns the same switch when the option flips.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class CommonBGM : SingletonMonoBehaviour<CommonBGM> {
	/// <summary>
	/// Each number N selects field _clipN in FadeOut, so BGM_TITLE (1) plays _clip1 and
	/// BGM_PUZZLE_LOSE_LOOP (16) plays _clip16.
	/// </summary>
	public const int BGM_TITLE = 1;
	public const int BGM_NORMAL = 2;
	public const int BGM_PUZZLE_NORMAL = 3;
	public const int BGM_PUZZLE_BOSS = 4;
	public const int BGM_PUZZLE_WIN = 5;
	public const int BGM_PUZZLE_LOST = 6;
	public const int BGM_PUZZLE_FREE = 7;
	public const int BGM_PUZZLE_STAR1 = 8;
	public const int BGM_PUZZLE_STAR2 = 9;
	public const int BGM_PUZZLE_STAR3 = 10;
	public const int BGM_PUZZLE_WIN_LAST = 11;
	public const int BGM_PUZZLE_SEASON_RELEASE = 12;
	public const int BGM_PUZZLE_SEASON_RELEASE_LOOP = 13;
	public const int BGM_PUZZLE_WIN_JINGLE = 14;
	public const int BGM_PUZZLE_LOSE_JINGLE = 15;
	public const int BGM_PUZZLE_LOSE_LOOP = 16;

	public AudioClip _clip1;
	public AudioClip _clip2;
	public AudioClip _clip3;
	public AudioClip _clip4;
	public AudioClip _clip5;
	public AudioClip _clip6;
	public AudioClip _clip7;
	public AudioClip _clip8;
	public AudioClip _clip9;
	public AudioClip _clip10;
	public AudioClip _clip11;
	public AudioClip _clip12;
	public AudioClip _clip13;
	public AudioClip _clip14;
	public AudioClip _clip15;
	public AudioClip _clip16;

	private int _currentBGMNo = -1;

	private GameObject _audioObject;
	private AudioSource _audioSource;
		
	private bool _isPlaying = false;
	
	private bool _isInFade = false;
	
	// Use this for initialization
	void Start () {
		// FadeOut returns at once while these two fields are null, so a switch requested before
		// Start has run changes nothing but _currentBGMNo.
		_audioObject = GameObject.Find ("CommonBGM");
		_audioSource = _audioObject.GetComponent<AudioSource> ();
		
	}
	
	// Update is called once per frame
	void Update () {
		bool isNowPlaying = Singleton<OptionRepositories>.Instance.GetBGMOption ();
		
		// SetAudioClip runs FadeOut only up to its first one-frame wait, and _isPlaying is
		// assigned right after, before the fade ends. When the option turns off, the final check
		// sees false and the track stops without replaying. When it turns on, the current clip
		// restarts at full volume about ten frames later.
		if(isNowPlaying != _isPlaying){
			if(Singleton<OptionRepositories>.Instance.GetBGMOption ()){
				SetAudioClip();
				_isPlaying = true;
			}else{
				SetAudioClip();
				_isPlaying = false;
			}
		}
	}
	
	/// <summary>
	/// Maps a scene build index to a BGM number: 1 gives the title track, 2 through 7 the normal
	/// track, 8 and 9 the puzzle tracks, and any other index gives -1.
	/// </summary>
	int getBGMNo(int level)
	{
		switch(level)
		{
		case 1://Title
			return BGM_TITLE;
		case 2://Normal
			return BGM_NORMAL;
		case 3://Page
			return BGM_NORMAL;
		case 4://ネットワーク
			return BGM_NORMAL;
		case 5://common
			return BGM_NORMAL;
		case 6://Result
			return BGM_NORMAL;
		case 7://ガチャ
			return BGM_NORMAL;
		case 8://ミニゲーム
			return BGM_PUZZLE_NORMAL;
		case 9://対戦
			return BGM_PUZZLE_BOSS;
		}
		
		// After a scene whose index is not listed, OnLevelWasLoaded stores -1, FadeOut's switch
		// leaves the old clip in place, and that clip restarts from the beginning if music is on.
		return -1;
	}
	
	IEnumerator FadeOut(bool fadeflag)
	{
		if(_audioObject == null)
		{
			yield break;
		}
		
		if(_audioSource == null)
		{
			yield break;
		}
		
		if(fadeflag)
		{
			_audioSource.volume = 0.9f;
			yield return null;
			_audioSource.volume = 0.8f;
			yield return null;
			_audioSource.volume = 0.7f;
			yield return null;
			_audioSource.volume = 0.6f;
			yield return null;
			_audioSource.volume = 0.5f;
			yield return null;
			_audioSource.volume = 0.4f;
			yield return null;
			_audioSource.volume = 0.3f;
			yield return null;
			_audioSource.volume = 0.2f;
			yield return null;
			_audioSource.volume = 0.1f;
			yield return null;
			_audioSource.volume = 0.0f;
			yield return null;
		}
		
		_audioSource.Stop ();
		_audioSource.volume = 1.0f;
		
		// The number is read here, after the fade, so if ChangeBGM is called again mid-fade, both
		// running fades load the newest clip.
		switch(_currentBGMNo)
		{
			case BGM_TITLE:		_audioSource.clip = _clip1; break;
			case BGM_NORMAL:	_audioSource.clip = _clip2; break;
			case BGM_PUZZLE_NORMAL:	_audioSource.clip = _clip3;	break;
			case BGM_PUZZLE_BOSS:	_audioSource.clip = _clip4;	break;
			case BGM_PUZZLE_WIN:	_audioSource.clip = _clip5;	break;
			case BGM_PUZZLE_LOST:	_audioSource.clip = _clip6;	break;
			case BGM_PUZZLE_FREE:	_audioSource.clip = _clip7;	break;
			case BGM_PUZZLE_STAR1:	_audioSource.clip = _clip8;	break;
			case BGM_PUZZLE_STAR2:	_audioSource.clip = _clip9;	break;
			case BGM_PUZZLE_STAR3:	_audioSource.clip = _clip10;break;
			case BGM_PUZZLE_WIN_LAST:	_audioSource.clip = _clip11;break;
			case BGM_PUZZLE_SEASON_RELEASE:	_audioSource.clip = _clip12;break;
			case BGM_PUZZLE_SEASON_RELEASE_LOOP:	_audioSource.clip = _clip13;break;
			case BGM_PUZZLE_WIN_JINGLE:	_audioSource.clip = _clip14;break;
			case BGM_PUZZLE_LOSE_JINGLE:	_audioSource.clip = _clip15;break;
			case BGM_PUZZLE_LOSE_LOOP:	_audioSource.clip = _clip16;break;
				
			default: break;
		}
		
		if(_isPlaying)
		{
			// ジングルを再生するときはPlayOneShotを使う
			if( _currentBGMNo != BGM_PUZZLE_WIN_JINGLE && 
				_currentBGMNo != BGM_PUZZLE_STAR1 && 
				_currentBGMNo != BGM_PUZZLE_STAR2 &&
				_currentBGMNo != BGM_PUZZLE_STAR3 &&
				_currentBGMNo != BGM_PUZZLE_SEASON_RELEASE &&
				_currentBGMNo != BGM_PUZZLE_LOSE_JINGLE) 
			{
				_audioSource.Play();
			}
			// 上記に当てはまらない場合は、単体で再生
			else
			{
				_audioObject.audio.PlayOneShot(_audioSource.clip);
			}
		}
	}
	
	void SetAudioClip(bool fadeflag = true)
	{
		StartCoroutine(FadeOut(fadeflag));
	}
	
	/// <summary>
	/// Unity calls this after each scene load; the fade is skipped when the new scene maps to the
	/// number already set, so the track carries on across such scenes.
	/// </summary>
	void OnLevelWasLoaded(int level) 
	{
		int bgmNo = getBGMNo(level);
		if(bgmNo != _currentBGMNo)
		{
			_currentBGMNo = bgmNo;
			
			SetAudioClip();
		}
	}
	
	/// <summary>
	/// Sets the number without comparing it, so asking for the current track restarts it; with
	/// fadeflag false the stop and replay happen within this call.
	/// </summary>
	public void ChangeBGM(int bgm, bool fadeflag = true)
	{
		_currentBGMNo = bgm;
		SetAudioClip(fadeflag);
	}

	//ゲーム中に次のBGMへ切り替える
	public IEnumerator NextBGM(float timer, int bgm)
	{
		yield return new WaitForSeconds(timer);
		_currentBGMNo = bgm;
		SetAudioClip();
	}
}
