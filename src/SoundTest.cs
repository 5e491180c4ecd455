using UnityEngine;
// SoundTest : サウンドのテストプログラム
public class SoundTest : MonoBehaviour
{
	/// <summary>
	/// Name of the BGM clip that SoundManager plays, looping, when the scene starts.
	/// </summary>
	[SerializeField]
	private	string	audioClipName;			// BGM名
	
	//-------------------------------------------------------------------------
	// Start : スタートイベント
	void Start()
	{
		// SoundManager取得
		SoundManager	soundManagerGs	= SoundManager.Instance;			// SoundManager
		
		// Bgm再生
		soundManagerGs.Play( audioClipName, true );
	}
}
