/*
 * Plays the game's sound effects, numbered 1 to 51, by two routes. ChangeSE and TimeoffsetChangeSE
 * look up the clip with getSeNo and play it on a pool of sixteen AudioSources added to this object
 * on first use. Each new effect goes to the next slot in turn, except a few clips pinned to fixed
 * slots. When the SE option flips, Update reruns FadeOut, which replays the last number on one of
 * the AudioSources found on the "CommonSE" object at Start, choosing source 0, 1 or 2 by number
 * range. CaptureRunStop stops one pinned clip in the pool.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class CommonSE : SingletonMonoBehaviour<CommonSE> {
	public const int SE_STAR1 = 1;
	public const int SE_STAR2 = 2;
	public const int SE_STAR3 = 3;
	public const int SE_BTNPUSH = 4;
	public const int SE_BTNRELEASE = 5;
	/// <summary>
	/// Kind.BACK has the same value as SE_BTNRELEASE, 5, so casting it to int selects _clip5.
	/// </summary>
	public enum Kind { BACK = SE_BTNRELEASE }
	public const int SE_TOUCHPIECE = 6;
	public const int SE_MOVEPIECE = 7;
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
	public const int SE_LAND = 21;
	public const int SE_ADDBEAM = 22;
	public const int SE_ADDAT = 23;
	public const int SE_ADDIMPACT = 24;
	public const int SE_GOBEAM = 25;
	public const int SE_GOAT = 26;
	public const int SE_GOIMPACT = 27;
	public const int SE_GOIMPACT_IMPACT = 28;
	public const int SE_YARION = 29;
	public const int SE_YARILAND = 30;
	public const int SE_DAMAGEGLASS = 31;
	public const int SE_BREAKGLASS = 32;
	public const int SE_DAMAGEBLOCK = 33;
	public const int SE_BREAKBLOCK = 34;
	public const int SE_BREAKAMBER = 35;
	public const int SE_YRSTLVUP = 36;
	public const int SE_CAPCOMP = 37;
	public const int SE_CAPFAIL = 38;
	public const int SE_CHARGE = 39;
	public const int SE_ATTACK = 40;
	public const int SE_HIT = 41;
	public const int SE_GLOW1 = 42;
	public const int SE_GLOW2 = 43;
	public const int SE_GLOW3 = 44;
	public const int SE_CAPRUN = 45;
	public const int SE_CAPTAP = 46;
	public const int SE_YRSTDEAD = 47;
	public const int SE_CAPSTART = 48;
	public const int SE_WEEKHIT = 49;
	public const int SE_ANGELDROP = 50;
	public const int SE_CAMERA = 51;

	/// <summary>
	/// Field _clipN holds the clip for effect number N; getSeNo and FadeOut both depend on that
	/// pairing.
	/// </summary>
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
	public AudioClip _clip17;
	public AudioClip _clip18;
	public AudioClip _clip19;
	public AudioClip _clip20;
	public AudioClip _clip21;
	public AudioClip _clip22;
	public AudioClip _clip23;
	public AudioClip _clip24;
	public AudioClip _clip25;
	public AudioClip _clip26;
	public AudioClip _clip27;
	public AudioClip _clip28;
	public AudioClip _clip29;
	public AudioClip _clip30;
	public AudioClip _clip31;
	public AudioClip _clip32;
	public AudioClip _clip33;
	public AudioClip _clip34;
	public AudioClip _clip35;
	public AudioClip _clip36;
	public AudioClip _clip37;
	public AudioClip _clip38;
	public AudioClip _clip39;
	public AudioClip _clip40;
	public AudioClip _clip41;
	public AudioClip _clip42;
	public AudioClip _clip43;
	public AudioClip _clip44;
	public AudioClip _clip45;
	public AudioClip _clip46;
	public AudioClip _clip47;
	public AudioClip _clip48;
	public AudioClip _clip49;
	public AudioClip _clip50;
	public AudioClip _clip51;
	
	private GameObject _audioObject;
	/// <summary>
	/// Filled once in Start from the "CommonSE" object; FadeOut indexes it at 0, 1 and 2, so
	/// numbers 21-35 need at least three sources there.
	/// </summary>
	private AudioSource[] _audioSources;
	private bool _isPlaying = false;
	
	private bool _isInFade = false;
	
	/// <summary>
	/// Next pool slot to hand out, kept in 0-15; it advances on every pooled play, even when the
	/// clip goes to a pinned slot.
	/// </summary>
	private int _currentSourceIndex;

	/// <summary>
	/// One slot of the playback pool; _source is the AudioSource that ChangeSE or
	/// TimeoffsetChangeSE adds for it.
	/// </summary>
	public class VoiceSource
	{
		//Playerのオブジェクト
		public AudioSource _source;
		//再生最終時間
		public float _lengthForLastPlay;
	}
	/// <summary>
	/// All sixteen entries stay null until the first ChangeSE or TimeoffsetChangeSE builds the
	/// pool.
	/// </summary>
	private VoiceSource[] _voiceSources = new VoiceSource[16];
	/// <summary>
	/// Null until the pool is built and used as the built flag; once set, it refers to this
	/// component's own game object, which then carries the sixteen added AudioSources.
	/// </summary>
	private GameObject _soundPlayerObj;
	/// <summary>
	/// Last number accepted by ChangeSE or TimeoffsetChangeSE; -1 before any.
	/// </summary>
	private int _currentSENo = -1;

	// Use this for initialization
	void Start () {
		_audioObject = GameObject.Find ("CommonSE");
		_audioSources = _audioObject.GetComponents<AudioSource> ();
	}
	
	// Update is called once per frame
	void Update () {
		bool isNowPlaying = Singleton<OptionRepositories>.Instance.GetSEOption ();
		// When the SE option changes, FadeOut sets the last effect played (its number is kept by
		// each ChangeSE and TimeoffsetChangeSE call) on its source again, and plays it once if the
		// option turned on.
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
	
	/// <summary>
	/// Maps a scene build index to an effect number: 1 gives SE_STAR1, 2 and 4-6 give SE_STAR2, 7
	/// gives SE_STAR3, 8 gives SE_BTNPUSH, and any other index, such as 3 or 9, gives -1.
	/// </summary>
	int getBGMNo(int level)
	{
		switch(level)
		{
		case 1://Title
			return SE_STAR1;
		case 2://Normal
			return SE_STAR2;
		case 4://ネットワーク
			return SE_STAR2;
		case 5://common
			return SE_STAR2;
		case 6://Result
			return SE_STAR2;
		case 7://ガチャ
			return SE_STAR3;
		case 8://ミニゲーム
			return SE_BTNPUSH;
		}
		
		return -1;
	}
	
	IEnumerator FadeOut()
	{
		if(_audioObject == null)
		{
			yield break;
		}

		// Numbers 1-7 and 36-48 use source 0, combos 8-20 use source 1 and 21-35 use source 2;
		// 49-51 have no case and keep the previous clip.
		switch(_currentSENo)
		{
			case SE_STAR1:	
				_audioSources[0].Stop();
				_audioSources[0].clip = _clip1;
				break;
			case SE_STAR2:	
				_audioSources[0].Stop ();
				_audioSources[0].clip = _clip2;
				break;
			case SE_STAR3:	
				_audioSources[0].Stop ();
				_audioSources[0].clip = _clip3;
				break;
			case SE_BTNPUSH:	
				_audioSources[0].Stop ();
				_audioSources[0].clip = _clip4;
				break;
			case SE_BTNRELEASE:	
				_audioSources[0].Stop ();
				_audioSources[0].clip = _clip5;
				break;
			case SE_TOUCHPIECE:	
				_audioSources[0].Stop ();
				_audioSources[0].clip = _clip6;
				break;
			case SE_MOVEPIECE:	
				_audioSources[0].Stop ();
				_audioSources[0].clip = _clip7;
				break;
			case SE_COMB1:	
				_audioSources[1].Stop();
				_audioSources[1].clip = _clip8;
				break;
			case SE_COMB2:	
				_audioSources[1].Stop();
				_audioSources[1].clip = _clip9;
				break;
			case SE_COMB3:	
				_audioSources[1].Stop();
				_audioSources[1].clip = _clip10;
				break;
			case SE_COMB4:	
				_audioSources[1].Stop();
				_audioSources[1].clip = _clip11;
				break;
			case SE_COMB5:	
				_audioSources[1].Stop();
				_audioSources[1].clip = _clip12;
				break;
			case SE_COMB6:	
				_audioSources[1].Stop();
				_audioSources[1].clip = _clip13;
				break;
			case SE_COMB7:	
				_audioSources[1].Stop();
				_audioSources[1].clip = _clip14;
				break;
			case SE_COMB8:	
				_audioSources[1].Stop();
				_audioSources[1].clip = _clip15;
				break;
			case SE_COMB9:	
				_audioSources[1].Stop();
				_audioSources[1].clip = _clip16;
				break;
			case SE_COMB10:	
				_audioSources[1].Stop();
				_audioSources[1].clip = _clip17;
				break;
			case SE_COMB11:	
				_audioSources[1].Stop();
				_audioSources[1].clip = _clip18;
				break;
			case SE_COMB12:	
				_audioSources[1].Stop();
				_audioSources[1].clip = _clip19;
				break;
			case SE_COMB13:	
				_audioSources[1].Stop();
				_audioSources[1].clip = _clip20;
				break;
			
			case SE_LAND:	
				_audioSources[2].Stop();
				_audioSources[2].clip = _clip21;
				break;
			case SE_ADDBEAM:	
				_audioSources[2].Stop();
				_audioSources[2].clip = _clip22;
				break;
			case SE_ADDAT:	
				_audioSources[2].Stop();
				_audioSources[2].clip = _clip23;
				break;
			case SE_ADDIMPACT:	
				_audioSources[2].Stop();
				_audioSources[2].clip = _clip24;
				break;
			case SE_GOBEAM:	
				_audioSources[2].Stop();
				_audioSources[2].clip = _clip25;
				break;
			case SE_GOAT:	
				_audioSources[2].Stop();
				_audioSources[2].clip = _clip26;
				break;
			case SE_GOIMPACT:
				_audioSources[2].Stop();
				_audioSources[2].clip = _clip27;
				break;
			case SE_GOIMPACT_IMPACT:	
				_audioSources[2].Stop();
				_audioSources[2].clip = _clip28;
				break;

			case SE_YARION:	
				_audioSources[2].Stop();
				_audioSources[2].clip = _clip29;
				break;
			case SE_YARILAND:	
				_audioSources[2].Stop();
				_audioSources[2].clip = _clip30;
				break;
			
			case SE_DAMAGEGLASS:	
				_audioSources[2].Stop();
				_audioSources[2].clip = _clip31;
				break;
			case SE_BREAKGLASS:	
				_audioSources[2].Stop();
				_audioSources[2].clip = _clip32;
				break;
			case SE_DAMAGEBLOCK:	
				_audioSources[2].Stop();
				_audioSources[2].clip = _clip33;
				break;
			case SE_BREAKBLOCK:	
				_audioSources[2].Stop();
				_audioSources[2].clip = _clip34;
				break;
			case SE_BREAKAMBER:	
				_audioSources[2].Stop();
				_audioSources[2].clip = _clip35;
				break;
			case SE_YRSTLVUP:	
				_audioSources[0].Stop();
				_audioSources[0].clip = _clip36;
				break;
			case SE_CAPCOMP:	
				_audioSources[0].Stop();
				_audioSources[0].clip = _clip37;
				break;
			case SE_CAPFAIL:	
				_audioSources[0].Stop();
				_audioSources[0].clip = _clip38;
				break;
			case SE_CHARGE:	
				_audioSources[0].Stop();
				_audioSources[0].clip = _clip39;
				break;
			case SE_ATTACK:	
				_audioSources[0].Stop();
				_audioSources[0].clip = _clip40;
				break;
			case SE_HIT:	
				_audioSources[0].Stop();
				_audioSources[0].clip = _clip41;
				break;
			case SE_GLOW1:	
				_audioSources[0].Stop();
				_audioSources[0].clip = _clip42;
				break;
			case SE_GLOW2:	
				_audioSources[0].Stop();
				_audioSources[0].clip = _clip43;
				break;
			case SE_GLOW3:	
				_audioSources[0].Stop();
				_audioSources[0].clip = _clip44;
				break;
			case SE_CAPRUN:	
				_audioSources[0].Stop();
				_audioSources[0].clip = _clip45;
				break;
			case SE_CAPTAP:	
				_audioSources[0].Stop();
				_audioSources[0].clip = _clip46;
				break;
			case SE_YRSTDEAD:	
				_audioSources[0].Stop();
				_audioSources[0].clip = _clip47;
				break;
			case SE_CAPSTART:	
				_audioSources[0].Stop();
				_audioSources[0].clip = _clip48;
				break;

			default: 
				break;
		}
		
		// Turning effects off still runs the switch above, which stops the source the number maps
		// to, so the last effect is cut off.
		if(_isPlaying)
		{
			// Range checks pick the source to play.
			if(_currentSENo <= SE_MOVEPIECE || _currentSENo >= SE_YRSTLVUP)
			{
				// The starting -1 and numbers 49-51 also take this branch, so source 0 replays the
				// clip it already held, because the switch had no case for them.
				_audioSources[0].PlayOneShot (_audioSources[0].clip);
				yield break;
			}
			
			if(_currentSENo >= SE_COMB1 && _currentSENo <= SE_COMB13)
			{
				_audioSources[1].PlayOneShot (_audioSources[1].clip);
				yield break;
			}
			
			// Only 21-35 can reach this test, since every other number was handled above.
			if(_currentSENo >= SE_LAND && _currentSENo <= SE_BREAKAMBER)
			{
				_audioSources[2].PlayOneShot (_audioSources[2].clip);
			}
		}
	}
	
	void SetAudioClip()
	{
		StartCoroutine("FadeOut");
	}
	
	IEnumerator PlaySE_Time(float PlayTime, string level) {
		// Returns before timing anything when effects are off; otherwise stops the "CommonSE"
		// object's audio on the first frame the summed frame time reaches PlayTime.
		if (!Singleton<OptionRepositories>.Instance.GetSEOption ()) {
			yield break;
		}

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

	/// <summary>
	/// Returns _clipN for number N in 1-51 and null for anything else; both pooled callers treat
	/// null as a request to do nothing, leaving _currentSENo unchanged.
	/// </summary>
	AudioClip getSeNo(int seNo)
	{
		switch(seNo)
		{
			case SE_STAR1:	
				return _clip1;
			case SE_STAR2:
				return _clip2;
			case SE_STAR3:
				return _clip3;
			case SE_BTNPUSH:	
				return _clip4;
			case SE_BTNRELEASE:	
				return _clip5;
			case SE_TOUCHPIECE:	
				return _clip6;
			case SE_MOVEPIECE:	
				return _clip7;
			case SE_COMB1:	
				return _clip8;
			case SE_COMB2:	
				return _clip9;
			case SE_COMB3:	
				return _clip10;
			case SE_COMB4:	
				return _clip11;
			case SE_COMB5:	
				return _clip12;
			case SE_COMB6:	
				return _clip13;
			case SE_COMB7:	
				return _clip14;
			case SE_COMB8:	
				return _clip15;
			case SE_COMB9:	
				return _clip16;
			case SE_COMB10:	
				return _clip17;
			case SE_COMB11:	
				return _clip18;
			case SE_COMB12:	
				return _clip19;
			case SE_COMB13:	
				return _clip20;
			
			case SE_LAND:	
				return _clip21;
			case SE_ADDBEAM:	
				return _clip22;
			case SE_ADDAT:	
				return _clip23;
			case SE_ADDIMPACT:	
				return _clip24;
			case SE_GOBEAM:	
				return _clip25;
			case SE_GOAT:	
				return _clip26;
			case SE_GOIMPACT:
				return _clip27;
			case SE_GOIMPACT_IMPACT:	
				return _clip28;
			case SE_YARION:	
				return _clip29;
			case SE_YARILAND:	
				return _clip30;
				
			case SE_DAMAGEGLASS:	
				return _clip31;
			case SE_BREAKGLASS:	
				return _clip32;
			case SE_DAMAGEBLOCK:	
				return _clip33;
			case SE_BREAKBLOCK:	
				return _clip34;
			case SE_BREAKAMBER:	
				return _clip35;
			case SE_YRSTLVUP:	
				return _clip36;
			case SE_CAPCOMP:	
				return _clip37;
			case SE_CAPFAIL:	
				return _clip38;
			case SE_CHARGE:	
				return _clip39;
			case SE_ATTACK:	
				return _clip40;
			case SE_HIT:	
				return _clip41;
			case SE_GLOW1:	
				return _clip42;
			case SE_GLOW2:	
				return _clip43;
			case SE_GLOW3:	
				return _clip44;
			case SE_CAPRUN:	
				return _clip45;
			case SE_CAPTAP:	
				return _clip46;
			case SE_YRSTDEAD:	
				return _clip47;
			case SE_CAPSTART:	
				return _clip48;
			case SE_WEEKHIT:
				return _clip49;
			case SE_ANGELDROP:
				return _clip50;
			case SE_CAMERA:
				return _clip51;

			default: 
				return null;
		}
	}

	// キャプチャーの走りのストップ
	public void CaptureRunStop() {

		// The loop skips null slots, so calling this before the pool exists does nothing; the pool
		// routes _clip45 only to slot 13, so that is the slot this normally stops.
		for (int i = 0; i < _voiceSources.Length; i++) {
			if (_voiceSources [i] == null) {
				continue;
			}
			if (_voiceSources [i]._source.clip == _clip45) {
				_voiceSources [i]._source.Stop ();
			}
		}
	}

	/// <summary>
	/// The caller must run this with StartCoroutine. The option check, slot choice and index
	/// advance happen at once, and only Play waits timeoffset seconds, so two calls made together
	/// get different slots even though neither has started. The option is not checked again after
	/// the wait.
	/// </summary>
	public IEnumerator TimeoffsetChangeSE(int seNo, float timeoffset)
	{
		if (!Singleton<OptionRepositories>.Instance.GetSEOption ()) {
			yield break;
		}

		AudioClip clip = getSeNo (seNo);
		if (clip == null) {
			yield break;
		}
		// Stored only after the clip lookup succeeds, so Update's option-toggle path replays this
		// number through FadeOut.
		_currentSENo = seNo;

		// Sourceを作成
		if (_soundPlayerObj == null) 
		{
			// The sixteen AddComponent calls happen once, because this field stays set afterwards.
			_soundPlayerObj = gameObject;

			for(int i=0; i<_voiceSources.Length; i++)
			{
				_voiceSources[i] = new VoiceSource();
				_voiceSources[i]._source = _soundPlayerObj.AddComponent<AudioSource>();
			}
			_currentSourceIndex = 0;
		}
	
		//最大数取得
		int max = _voiceSources.Length;
		
		//Sourceを取得
		AudioSource source = _voiceSources[_currentSourceIndex]._source;

		// 攻撃フォルダを別のアドレスで流す
		if(clip == _clip21)
		{
			// _clip21 always goes to slot 0 instead of the rotating slot, so a new one replaces
			// the previous one playing there.
			source = _voiceSources[0]._source;
		}
		if(clip == _clip37 || clip == _clip38 || clip == _clip45)
		{
			// SE_COMB6 serves here only for its value 13: _clip37, _clip38 and _clip45 always
			// share slot 13, so each cuts off whichever of the three was playing there. Slots 0
			// and 13 also stay in the rotation, so a rotated effect can land on them.
			source = _voiceSources[SE_COMB6]._source;
		}
		
		//今回使用した情報をにセットする
		source.clip = clip;
		
		//インデックス番号のインクリメントと最大値制限
		_currentSourceIndex++;
		// Example: after slot 15 is handed out, the index becomes 16, which equals max, so it
		// wraps to 0; the advance happens even when the clip went to slot 0 or 13.
		if(_currentSourceIndex >= max)
		{
			_currentSourceIndex = 0;
		}

		yield return new WaitForSeconds(timeoffset);		

		//再生
		source.Play();
	}

	/// <summary>
	/// Returns without storing the number when effects are off or the number has no clip, then
	/// picks a slot exactly as TimeoffsetChangeSE does and plays at once.
	/// </summary>
	public void ChangeSE( int seNo ) { 
		if (!Singleton<OptionRepositories>.Instance.GetSEOption ()) {
			return;
		}

		AudioClip clip = getSeNo (seNo);
		if (clip == null) {
			return;
		}
		_currentSENo = seNo;
		
		// Sourceを作成
		if (_soundPlayerObj == null) 
		{
			_soundPlayerObj = gameObject;
			for(int i=0; i<_voiceSources.Length; i++)
			{
				_voiceSources[i] = new VoiceSource();
				_voiceSources[i]._source = _soundPlayerObj.AddComponent<AudioSource>();
			}
			_currentSourceIndex = 0;
		}
	
		//最大数取得
		int max = _voiceSources.Length;
		
		//Sourceを取得
		AudioSource source = _voiceSources[_currentSourceIndex]._source;
		
		// 攻撃フォルダを別のアドレスで流す
		if(clip == _clip21)
		{
			source = _voiceSources[0]._source;
		}
		if(clip == _clip37 || clip == _clip38 || clip == _clip45)
		{
			source = _voiceSources[SE_COMB6]._source;
		}
		
		//今回使用した情報をにセットする
		source.clip = clip;
		
		//インデックス番号のインクリメントと最大値制限
		_currentSourceIndex++;
		if(_currentSourceIndex >= max)
		{
			_currentSourceIndex = 0;
		}
		
		//再生
		source.Play();
	}
}
