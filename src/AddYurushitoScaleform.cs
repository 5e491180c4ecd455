/*
 * Shows a Yurushito Scaleform movie on this object's surface. Each Update runs the SFRTT update,
 * then discards the movie if SwfName has changed since it was made. Once an SFCamera exists, it
 * creates a new movie of MovieClassName's type. movieSwfName records which SWF the current movie
 * came from, so PlayWhenLoaded can hold a motion until the movie matches SwfName; Play then plays
 * it. A movie made on a "Player"-tagged object is handed to YurushitoMan, and OnDestroy clears the
 * movie.
 */
using System;
using System.Collections;
using UnityEngine;
using Scaleform;

/// <summary>
/// ユルシトのムービーをこのオブジェクトの面に表示する。ムービーは MyRTT と同じく、SFCamera が
/// できたところで MovieClassName のクラスで作られる。SwfName が変わったら作り直す。
/// "Player" タグのオブジェクトのムービーはプレイヤーのユルシト(YurushitoMan の 0 番)になる。
/// </summary>
public class AddYurushitoScaleform : SFRTT
{
	private Yurushito movie;		// このオブジェクトのムービー
	private string movieSwfName;	// movie を作った SWF

	public override void Update()
	{
		base.Update();
		// ユルシトが変わった(PlayerObject.changePlayer)ら前のムービーを捨てる
		if (movie != null && movieSwfName != SwfName)
		{
			movie.ClearMovie();
			movie = null;
		}
		// Creation is retried every frame until an SFCamera is found and CreateRenderMovie
		// succeeds.
		if (movie == null)
		{
			SFCamera sfCamera = UnityEngine.Object.FindObjectOfType(typeof(SFCamera)) as SFCamera;
			if (sfCamera == null)
				return;
			if (CreateRenderMovie(sfCamera, Type.GetType(MovieClassName)))
			{
				// The movie is read from Yurushito.instance right after a successful
				// CreateRenderMovie, not from the call itself.
				movie = Yurushito.instance;
				movieSwfName = SwfName;
				if (gameObject.CompareTag("Player"))
				{
					YurushitoMan.SetPlayer(movie);
				}
			}
		}
	}

	// オブジェクトと一緒にムービーも消す
	void OnDestroy()
	{
		if (movie != null)
		{
			movie.ClearMovie();
		}
	}

	/// <summary>
	/// プレイヤーのユルシトのモーションを再生する。
	/// </summary>
	public IEnumerator SetYurushitoPlayer(YurushitoData.YurushitoMotion m)
	{
		return PlayWhenLoaded(m);
	}

	/// <summary>
	/// 敵(ボス)のユルシトのモーションを再生する。
	/// </summary>
	public IEnumerator SetYurushitoEnemy(YurushitoData.YurushitoMotion m)
	{
		return PlayWhenLoaded(m);
	}

	// 今の SwfName のムービーができるまで待ってから再生する
	private IEnumerator PlayWhenLoaded(YurushitoData.YurushitoMotion m)
	{
		// Waits for the first movie and also for its replacement after a SwfName change, so a
		// motion asked for right after a switch plays on the new movie.
		while (movie == null || movieSwfName != SwfName)
		{
			yield return null;
		}
		Play(m);
	}

	// 役の合うメソッドがあればそれで、なければモーション名で再生する
	private void Play(YurushitoData.YurushitoMotion m)
	{
		// Motions without a method of their own go by enum name, e.g. Battle_Wait is played as
		// Motion("Battle_Wait").
		switch (m)
		{
		case YurushitoData.YurushitoMotion.Map_Wait:
			movie.M_Idling();
			break;
		case YurushitoData.YurushitoMotion.Map_Walk:
			movie.M_Walk();
			break;
		case YurushitoData.YurushitoMotion.Battle_CaptureSuccess:
			movie.P_Catch_Success();
			break;
		case YurushitoData.YurushitoMotion.Pazzle_Clear_1:
			movie.R_Clear01();
			break;
		case YurushitoData.YurushitoMotion.Pazzle_Clear_2:
			movie.R_Clear02();
			break;
		case YurushitoData.YurushitoMotion.Pazzle_Clear_3:
			movie.R_Clear03();
			break;
		case YurushitoData.YurushitoMotion.Pazzle_Failure:
			movie.R_Fail01();
			break;
		case YurushitoData.YurushitoMotion.Growth:
			movie.Y_LevelUP();
			break;
		default:
			movie.Motion(m.ToString());
			break;
		}
	}
}
