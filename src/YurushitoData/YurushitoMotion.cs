namespace YurushitoData {
	/// <summary>ユルシトのモーションID種別</summary>
	public enum YurushitoMotion {
		/// <summary>戦闘用 待機</summary>
		Battle_Wait = 1,

		/// <summary>戦闘用 攻撃</summary>
		Battle_Attack = 2,

		/// <summary>戦闘用 被攻撃</summary>
		Battle_UnderAttack = 3,

		/// <summary>戦闘用 捕獲中</summary>
		Battle_Capture = 4,

		/// <summary>戦闘用 捕獲成功</summary>
		Battle_CaptureSuccess = 5,

		/// <summary>戦闘用 捕獲失敗</summary>
		Battle_CaptureFailure = 6,

		/// <summary>戦闘用 戦闘画面クリア後</summary>
		Battle_ClearInBattleScreen = 7,

		/// <summary>マップ用 待機</summary>
		Map_Wait = 8,

		/// <summary>マップ用 徘徊中</summary>
		Map_Walk = 9,

		/// <summary>マップ用 ボス</summary>
		Map_Boss = 10,

		/// <summary>マップ用 ボス  Mapへの到着時</summary>
		Map_BossArrivals = 11,

		/// <summary>シーズン終了時 獲得したユルシト</summary>
		Map_SeasonRelease = 12,

		/// <summary>シーズン終了時 主人公が選んだユルシト</summary>
		Map_PlayerSelect = 13,

		/// <summary>泡消化パズル 1回クリア時</summary>
		Pazzle_Clear_1 = 14,

		/// <summary>泡消化パズル 2回クリア時</summary>
		Pazzle_Clear_2 = 15,

		/// <summary>泡消化パズル 3回クリア時</summary>
		Pazzle_Clear_3 = 16,

		/// <summary>泡消化パズル 失敗時</summary>
		Pazzle_Failure = 17,

		/// <summary>幼体から成体へ</summary>
		Growth = 18,

		/// <summary>成体から幼体へ</summary>
		Decomposition = 19,

		/// <summary>成長・分解（要進化）をキャンセル</summary>
		Other = 20,
	}
}
