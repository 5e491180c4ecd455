/*
 * Plays one combo sound effect, numbered 8 to 20, on the AudioSource of the object named
 * "CommonCOMBOSE". ChangeSE stores the number and starts FadeOut, which, whatever its name
 * suggests, stops the source, resets the volume to 1.0, loads the matching clip and plays it once
 * when sound effects are enabled. Update mirrors the SE option into _isPlaying and reruns FadeOut
 * when it flips, so turning effects on replays the last combo sound.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class CommonCOMBOSE : SingletonMonoBehaviour<CommonCOMBOSE> {
	/// <summary>
	/// The numbers match CommonSE's combo numbers, and each number N selects field _clipN.
	/// </summary>
	public const int SE_COMB1 = 8;
	public const int SE_COMB2 = 9;
	public const int SE_COMB3 = 10;
	public const int SE_COMB4 = 11;
	public const int SE_COMB5 = 12;
	public const int SE_COMB6 = 13;
	public const int SE_COMB7 = 14;
	public const int SE_COMB8 = 15;
	public const int SE_COMB9 = 16;
	public const int SE_COMB10 = 17;
	public const int SE_COMB11 = 18;
	public const int SE_COMB12 = 19;
	public const int SE_COMB13 = 20;

	private GameObject _audioObject;
	private AudioSource _audioSource;

	public AudioClip _clip8;
	public AudioClip _clip9;
	public AudioClip _clip10;
	public AudioClip _clip11;
	public AudioClip _clip12;
	public AudioClip _clip13;
	public AudioClip _clip14;
	public AudioClip _clip15;
	public AudioClip _clip16;
	public AudioClip _clip17;
	public AudioClip _clip18;
	public AudioClip _clip19;
	public AudioClip _clip20;
		
	private bool _isPlaying = false;
	
	private bool _isInFade = false;
	private int _currentSENo = -1;

	// Use this for initialization
	void Start () {
		_audioObject = GameObject.Find ("CommonCOMBOSE");
		_audioSource = _audioObject.GetComponent<AudioSource> ();
	}
	
	// Update is called once per frame
	void Update () {
		bool isNowPlaying = Singleton<OptionRepositories>.Instance.GetSEOption ();
		
		// _isPlaying is set before SetAudioClip and FadeOut has no wait, so the whole switch runs
		// inside this Update.
		if(isNowPlaying != _isPlaying){
			if(Singleton<OptionRepositories>.Instance.GetSEOption ()){
				_isPlaying = true;
				SetAudioClip();
			}else{
				_isPlaying = false;
				SetAudioClip();
			}
		}
	}
	
	IEnumerator FadeOut()
	{
		if(_audioObject == null)
		{
			yield break;
		}
		
		if(_audioSource == null)
		{
			yield break;
		}
		
		_audioSource.Stop ();
		_audioSource.volume = 1.0f;
		
		switch(_currentSENo)
		{
			case SE_COMB1:	_audioSource.clip = _clip8;break;
			case SE_COMB2:	_audioSource.clip = _clip9;break;
			case SE_COMB3:	_audioSource.clip = _clip10;break;
			case SE_COMB4:	_audioSource.clip = _clip11;break;
			case SE_COMB5:	_audioSource.clip = _clip12;break;
			case SE_COMB6:	_audioSource.clip = _clip13;break;
			case SE_COMB7:	_audioSource.clip = _clip14;break;
			case SE_COMB8:	_audioSource.clip = _clip15;break;
			case SE_COMB9:	_audioSource.clip = _clip16;break;
			case SE_COMB10:	_audioSource.clip = _clip17;break;
			case SE_COMB11:	_audioSource.clip = _clip18;break;
			case SE_COMB12:	_audioSource.clip = _clip19;break;
			case SE_COMB13:	_audioSource.clip = _clip20;break;
	
			default: break;
		}
		
		if(_isPlaying)
		{
			_audioSource.PlayOneShot (_audioSource.clip);
		}
	}
	
	void SetAudioClip()
	{
		StartCoroutine("FadeOut");
	}
	
	public void ChangeSE( int se )
	{
		_currentSENo = se;
		SetAudioClip();
	}

	/// <summary>
	/// Adds each frame's time and stops the object's audio on the first frame the total reaches
	/// PlayTime, for example after about 30 frames for 0.5 seconds at 60 fps; a negative PlayTime
	/// never enters the loop.
	/// </summary>
	IEnumerator PlaySE_Time(float PlayTime, string level) {
		float timer = 0.0f;
		while (timer <= PlayTime) {
			timer += Time.deltaTime;
			if(timer >= PlayTime){
				_audioObject.audio.Stop();
			}
			yield return null;
		}
	}
	
	void PlaySE(string filename) {

	}
}
