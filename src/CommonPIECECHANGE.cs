/*
 * Plays one piece effect, numbered 21 to 28, on the AudioSource of the object named
 * "CommonPIECECHANGE". ChangeSE stores the number and starts FadeOut, which stops the source,
 * resets the volume, loads _clipN for number N and plays it once if sound effects are on. Update
 * reruns that switch when the SE option flips, replaying the last effect when it turns on.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class CommonPIECECHANGE : SingletonMonoBehaviour<CommonPIECECHANGE> {
	public const int SE_LAND = 21;
	public const int SE_ADDBEAM = 22;
	public const int SE_ADDAT = 23;
	public const int SE_ADDIMPACT = 24;
	public const int SE_GOBEAM = 25;
	public const int SE_GOAT = 26;
	public const int SE_GOIMPACT = 27;
	public const int SE_GOIMPACT_IMPACT = 28;

	public AudioClip _clip21;
	public AudioClip _clip22;
	public AudioClip _clip23;
	public AudioClip _clip24;
	public AudioClip _clip25;
	public AudioClip _clip26;
	public AudioClip _clip27;
	public AudioClip _clip28;
		
	private GameObject _audioObject;
	private AudioSource _audioSource;
	private bool _isPlaying = false;
	private bool _isInFade = false;
	private int _currentSENo = -1;
	// Use this for initialization
	void Start () {
		_audioObject = GameObject.Find ("CommonPIECECHANGE");
		_audioSource = _audioObject.GetComponent<AudioSource> ();
	}
	
	// Update is called once per frame
	void Update () {
		bool isNowPlaying = Singleton<OptionRepositories>.Instance.GetSEOption ();
		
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
		
		// Numbers outside 21-28, including the starting -1, leave the clip unchanged, so
		// PlayOneShot repeats whatever the source held before.
		switch(_currentSENo)
		{
		case SE_LAND:	_audioSource.clip = _clip21;break;
		case SE_ADDBEAM:	_audioSource.clip = _clip22;break;
		case SE_ADDAT:	_audioSource.clip = _clip23;break;
		case SE_ADDIMPACT:	_audioSource.clip = _clip24;break;
		case SE_GOBEAM:	_audioSource.clip = _clip25;break;
		case SE_GOAT:	_audioSource.clip = _clip26;break;
		case SE_GOIMPACT:	_audioSource.clip = _clip27;break;
		case SE_GOIMPACT_IMPACT:	_audioSource.clip = _clip28;break;
				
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
		// The number is stored even while effects are off, so it is played when the option next
		// turns on.
		_currentSENo = se;
		SetAudioClip();
	}

	IEnumerator PlaySE_Time(float PlayTime, string level) {
		float timer = 0.0f;
		// Stops the object's audio on the first frame the summed frame time reaches PlayTime.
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
