using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The battle and the capture, played through the puzzle scenes: moves are drags on the board,
	// the capture is taps on "Catch!", a net and the alerts. The board is random, so the tests set
	// the enemy's max HP and the player's power (their master records) to decide what a move does,
	// and the capture chance follows from the HP left: none for a normal ball above half HP, a
	// sure catch for an angel ball at half HP or below.
	public class BattleTests
	{
		const int Cell = 80;
		static readonly Vector2 Board = new Vector2(40, 345);

		readonly List<string> log = new List<string>();
		YurushitoRepositories repo;
		ItemDataRepositories items;

		// A device past the tutorial on the Map at the stage before this one; with the enemy's max
		// HP and the player's power set, the stage is started from its dialog, the topic is tapped
		// away and play begins.
		void Play(int world, int stage, int maxLife, int power)
		{
			Commands.LaunchPastTutorial();
			Application.RegisterLogCallback((condition, stackTrace, type) => log.Add(condition));
			int stageID = (world - 1) * 10 + stage;
			Commands.MapAt(stageID - 1);
			repo = Singleton<YurushitoRepositories>.Instance;
			items = Singleton<ItemDataRepositories>.Instance;
			StageData.StageInformation info = null;
			Singleton<StageSelectRepositories>.Instance.GetStageData(list => info = list[stage - 1], world);
			repo.GetYurushitoEnemyData(info.EnemyID).MaxLife = maxLife;
			repo.GetCurrentYurushitoPlayerData().PowerList[0] = power;
			foreach (string command in new[] { "tap " + stageID, "tap stage_dialog_start", "wait 3", "tap TopicDialog(Clone)", "wait 1" })
				Run(command);
		}

		string Run(string command)
		{
			StringWriter output = new StringWriter();
			Player.Session.Run(command, output);
			return output.ToString();
		}

		// One move that hits the enemy: a swap that lines up three or more normal pieces of a
		// season or the moon, with no charge or special piece in its lines, as a drag from one
		// piece to its neighbour; the chain is waited out (the hit comes at its end). Returns the log
		// of the move.
		List<string> Hit()
		{
			for (int tries = 0; tries < 5; tries++)
			{
				List<string> moveLog = TryHit();
				if (moveLog.Any(l => l.StartsWith("敵HP: "))) return moveLog;
			}
			throw new InvalidOperationException("no move hit the enemy");
		}

		List<string> TryHit()
		{
			Dictionary<Vector2, PieceBase> board = new Dictionary<Vector2, PieceBase>();
			foreach (PieceBase piece in GameObject.Find("Pazzle Root/Origin").GetComponentsInChildren<PieceBase>())
			{
				Vector3 p = piece.transform.position;
				board[new Vector2(Mathf.FloorToInt((p.x - Board.x) / Cell + 0.5f), Mathf.FloorToInt((p.y - Board.y) / Cell + 0.5f))] = piece;
			}
			foreach (Vector2 a in board.Keys)
				foreach (Vector2 b in new[] { a + new Vector2(1, 0), a + new Vector2(0, 1) })
				{
					if (!board.ContainsKey(b)) continue;
					Func<Vector2, PieceBase> at = c => c == a ? board[b] : c == b ? board[a] : board.ContainsKey(c) ? board[c] : null;
					List<PieceBase> line = Line(at, a).Concat(Line(at, b)).ToList();
					if (line.Count == 0 || line.Any(p => p.SpecialPieceType != SpecialPieceType.Normal || p.Attribute > StageData.PieceAttribute.Moon)) continue;
					log.Clear();
					Vector3 from = board[a].transform.position, to = board[b].transform.position;
					Run(string.Format("drag {0} {1} {2} {3}", from.x, from.y, to.x, to.y));
					for (int wait = 0; wait < 10 && !log.Any(l => l.StartsWith("敵HP: ")); wait++) Run("wait 0.5");
					return new List<string>(log);
				}
			throw new InvalidOperationException("no move on the board");
		}

		// The pieces in the lines of three or more (by attribute) through the cell.
		static IEnumerable<PieceBase> Line(Func<Vector2, PieceBase> at, Vector2 cell)
		{
			PieceBase piece = at(cell);
			List<PieceBase> found = new List<PieceBase>();
			if (piece == null) return found;
			foreach (Vector2 step in new[] { new Vector2(1, 0), new Vector2(0, 1) })
			{
				List<PieceBase> run = new List<PieceBase> { piece };
				for (Vector2 c = cell + step; at(c) != null && at(c).Attribute == piece.Attribute; c += step) run.Add(at(c));
				for (Vector2 c = cell - step; at(c) != null && at(c).Attribute == piece.Attribute; c -= step) run.Add(at(c));
				if (run.Count >= 3) found.AddRange(run);
			}
			return found;
		}

		// The enemy's HP from the battle's log line "敵HP: hp/max" of the move's hit.
		static int EnemyHP(List<string> moveLog)
		{
			return int.Parse(moveLog.Last(l => l.StartsWith("敵HP: ")).Substring(5).Split('/')[0]);
		}

		float Fill
		{
			get { return GameObject.Find("BattleManager/Camera/HitPointBar/HitPoint").GetComponent<UI2DSprite>().fillAmount; }
		}

		bool CatchShown
		{
			get { return Run("show").Contains("label Pazzle Root/BattleManager/Camera/CaptureButton/Label: Catch!"); }
		}

		YurushitoData.YurushitoCapturedType Companion(int yurushitoID)
		{
			return repo.LoadUserYurushitoPlayerDataList().Find(d => d.YurushitoID == yurushitoID).YurushitoCapturedType;
		}

		[Fact]
		public void OneClearDealsPowerPerPieceAndHalfAgainToAnEnemyOfThePlayersAttribute()
		{
			// The first companion is of spring; world 1's enemy is of spring, world 2's of summer.
			foreach (int world in new[] { 1, 2 })
			{
				Play(world, 2, 1000000, 10);
				int hp = 1000000;
				for (int tries = 0; ; tries++)
				{
					Assert.True(tries < 15, "every move ran on into a chain");
					List<string> moveLog = Hit();
					int after = EnemyHP(moveLog);
					Assert.Equal(after / 1000000f, Fill, 5);
					List<string> clears = moveLog.Where(l => l.StartsWith("消去: ")).ToList();
					if (clears.Count == 1)
					{
						int pieces = int.Parse(clears[0].Split(' ')[2].TrimEnd('個'));
						Assert.Equal(world == 1 ? pieces * 15 : pieces * 10, hp - after);
						break;
					}
					hp = after;
				}
			}
		}

		[Fact]
		public void AChainsDamageRateIsDrawnUnderACommaDecimalCulture()
		{
			CultureInfo culture = CultureInfo.CurrentCulture;
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			try
			{
				Play(1, 2, 1000000, 10);
				for (int moves = 0; !Hit().Any(l => l.StartsWith("消去: ") && !l.Contains(" 連鎖1 ")); moves++)
				{
					Assert.True(moves < 15, "no move ran on into a chain");
				}
				Assert.DoesNotContain(log, l => l.StartsWith("FormatException"));
			}
			finally
			{
				CultureInfo.CurrentCulture = culture;
			}
		}

		[Fact]
		public void AnEnemyAtNoHPEndsTheStageAsCleared()
		{
			Play(1, 2, 1, 10);
			Assert.Equal(0, EnemyHP(Hit()));
			Assert.Equal(0f, Fill);
			Run("wait 20");
			Assert.NotNull(GameObject.Find("ClearResultDialog(Clone)"));
			Assert.Null(GameObject.Find("FailureDialog(Clone)"));
		}

		[Fact]
		public void TheBossCaughtInItsFirstVisitsLessonRunsTheSeasonCoreShow()
		{
			Play(1, 10, 1000, 10);
			Assert.Contains("Scaleform: Yurushito01.Battle_Wait()", log);
			Hit();
			// The first visit's lesson keeps the boss alive at half its HP, to be caught with a ball.
			Run("tap CaptureButton");
			Run("tap CaptureSelectDialog(Clone)/Camera/NetTypeButton/1");
			Run("wait 2");
			Assert.Contains("Scaleform: Yurushito01.P_Catch_Success()", log);
			Assert.NotEqual("Idling", GameObject.Find("SeasonCore").GetComponent<MovieClipBehaviour>().movieClip.currentLabel);
		}

		[Fact]
		public void AnAngelBallAtHalfHPCatchesTheCompanionAndIsUsedUp()
		{
			Play(1, 2, 1200, 10);
			Assert.False(CatchShown);
			while (Fill > 0.5f) Hit();
			Assert.True(Fill > 0f);
			items.AddItem(ItemDataRepositories.ANGEL_BALL);

			Run("tap CaptureButton");
			Run("tap CaptureSelectDialog(Clone)/Camera/NetTypeButton/3");
			Run("wait 2");
			Assert.Equal(0, items.GetItemCount(ItemDataRepositories.ANGEL_BALL));
			Assert.Equal(YurushitoData.YurushitoCapturedType.Captured, Companion(1));
			Run("wait 20");
			Assert.NotNull(GameObject.Find("ClearResultDialog(Clone)"));
		}

		[Fact]
		public void ANormalBallAboveHalfHPMissesAndIsStillSpent()
		{
			Play(1, 2, 1000000, 10);
			Hit();
			Assert.True(CatchShown);
			items.AddItem(ItemDataRepositories.CAPTURE_BALL);

			Run("tap CaptureButton");
			Assert.False(CatchShown);
			Run("tap CaptureSelectDialog(Clone)/Camera/NetTypeButton/1");
			Run("wait 2");
			Assert.Equal(0, items.GetItemCount(ItemDataRepositories.CAPTURE_BALL));
			Assert.NotEqual(YurushitoData.YurushitoCapturedType.Captured, Companion(1));
			Assert.True(CatchShown);
			Hit();
		}

		[Fact]
		public void WithNoNetTheBuyPromptIsOfferedAndChargesThePriceItShows()
		{
			Play(1, 2, 1000000, 10);
			Hit();
			items.AddItems(ItemDataRepositories.COIN, 600);
			Run("tap CaptureButton");
			Run("tap CaptureSelectDialog(Clone)/Camera/NetTypeButton/1");
			int price = ItemDataBase.ReturnItemPrice(1);
			Assert.Contains("AlertLabel: ゆるボールを\\n" + price + "と交換しますか？", Run("show"));

			Run("tap YesButton");
			Assert.Contains("AlertLabel: ゆるボールを\\n追加しました", Run("show"));
			Assert.Equal(1, items.GetItemCount(ItemDataRepositories.CAPTURE_BALL));
			Assert.Equal(600 - price, items.GetItemCount(ItemDataRepositories.COIN));
			Run("tap OkButton");
			Assert.Contains("CaptureSelectDialog(Clone)/Camera/NetTypeButton/1", Run("show"));
		}

		[Fact]
		public void CancelGoesBackToThePuzzle()
		{
			Play(1, 2, 1000000, 10);
			Hit();
			items.AddItem(ItemDataRepositories.CAPTURE_BALL);
			Run("tap CaptureButton");
			Run("tap CaptureSelectDialog(Clone)/Camera/CancelButton");
			Assert.Null(GameObject.Find("CaptureSelectDialog(Clone)"));
			Assert.Equal(1, items.GetItemCount(ItemDataRepositories.CAPTURE_BALL));
			Assert.True(CatchShown);
			Hit();
		}
	}
}
