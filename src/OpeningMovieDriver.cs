using UnityEngine;
using System.Collections;

/// <summary>
/// オープニングムービーの進行役。uniOpeningMovie の段階を順に毎フレーム呼び（true が返ったら同じフレームで
/// 次の段階も見る）、待つあいだはキャラのモーションのループも呼ぶ。最後の段階が済んだらメニューへ戻る。
/// </summary>
public class OpeningMovieDriver : MonoBehaviour
{
	/// <summary>
	/// 進行（Update で毎フレーム1回進める）
	/// </summary>
	private IEnumerator _play;

	void Start()
	{
		_play = Play(GetComponent<uniOpeningMovie>());
	}

	void Update()
	{
		// Polled from Update, after every Start, so uniOpeningMovie already holds its section clips.
		_play.MoveNext();
	}

	IEnumerator Play(uniOpeningMovie op)
	{
		System.Func<bool>[] steps = {
			// OP-Start
			op.OPS_Inst1, op.OPS_Yurushito00, op.OPS_Inst2, op.OPS_Inst3, op.OPS_Inst4, op.OPS_Yurushito01,
			op.OPS_Inst5, op.OPS_Inst6, op.OPS_Yurushito01_2, op.OPS_Inst7, op.OPS_Inst7_wait,
			op.OPS_Inst8, op.OPS_Inst8_wait, op.OPS_Inst8_wait2, op.OPS_Inst9,
			op.OPS_Inst10, op.OPS_Inst10_wait1, op.OPS_Inst10_wait2, op.OPS_Inst10_wait3,
			op.OPS_Inst11, op.OPS_Inst11_wait1, op.OPS_Inst11_wait2, op.OPS_Inst11_wait3, op.OPS_Inst12, op.OPS_Inst13,
			op.OPS_Inst14, op.OPS_Inst14_wait1, op.OPS_Inst14_wait2, op.OPS_Inst14_wait3,
			op.OPS_Inst15, op.OPS_Inst16, op.OPS_Inst16_wait, op.OPS_end,
			// OP-Middle
			op.OPM_Init, op.OPM_Inst1, op.OPM_Inst1_wait, op.OPM_end,
			// OP_End
			op.OPE_Init, op.OPE_Inst1, op.OPE_Inst2, op.OPE_Inst2_wait, op.OPE_end,
		};

		// 待つあいだのモーションのループ: Yurushito01 は OPS_Yurushito01 から、Yurushito00 は OPS_Inst14 から OPS_end まで
		bool loop01 = false;
		bool loop00 = false;
		foreach (System.Func<bool> step in steps)
		{
			while (!step())
			{
				if (loop01) { op.OPS_Yurushito01_wait(); op.OPS_Yurushito01_2_wait(); }
				if (loop00) { op.OPS_Inst14_wait4(); op.OPS_Inst14_wait5(); }
				yield return null;
			}
			loop01 |= step.Method.Name == "OPS_Yurushito01";
			loop00 = (loop00 || step.Method.Name == "OPS_Inst14") && step.Method.Name != "OPS_end";
		}

		// 呼び出し元のメニューへ
		op.isnull();
		SceneLoadManager.Instance.LoadStart("Menu", SceneLoadManager.AnimMode.Normal, false);
	}
}
