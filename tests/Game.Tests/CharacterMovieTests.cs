/*
 * Checks the order of the character movies that YurushitoMan holds. The saved user list selects
 * character 3, and an enemy movie is made a frame before the player's, yet the player's movie from
 * SetPlayer takes index 0 and the enemy's moves to index 1. Changing the player replaces only
 * index 0. Loading the Menu scene again leaves the list empty.
 */
using System.IO;
using Scaleform;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class CharacterMovieTests
	{
		// The saved user list: character 3 captured and selected.
		const string UserList = "[{\"YurushitoID\":3,\"YurushitoName\":\"c\",\"YurushitoType\":1,\"ID\":3,\"PowerList\":[1],\"ChargeList\":[1.0],"
			+ "\"StarCountForPower\":0,\"StarCountForCharge\":0,\"YurushitoCapturedType\":2,\"IsSelected\":true}]";

		[Fact]
		public void PlayersMovieComesFirstIsReloadedOnChangeAndGoesWithTheScene()
		{
			Stubs.Settings.PrefsPath = Path.GetTempFileName();
			Player.Session.Start();
			Engine.LoadNow(Engine.SceneIndex("Menu"));
			PlayerPrefs.SetString("__YurushitoRepositories__UserData__", UserList);
			Singleton<YurushitoRepositories>.Instance.CheckAllData();
			Player.Scenes.Make("SFCamera", null, typeof(SFCamera));

			// An enemy's movie made a frame before the player's.
			GameObject enemy = Player.Scenes.Make("Enemy", null, typeof(AddYurushitoScaleform));
			enemy.tag = "Enemy";
			enemy.GetComponent<AddYurushitoScaleform>().SwfName = "Yurushito/Yurushito07.swf";
			enemy.GetComponent<AddYurushitoScaleform>().MovieClassName = "Yurushito";
			Engine.Step();
			// This is read after a single Engine.Step, before the player exists, so it holds the
			// enemy's movie; the asserts below compare this reference against the list.
			Yurushito enemyMovie = Yurushito.instance;

			Player.Scenes.Make("PlayerYurushito", null, typeof(MeshRenderer)).tag = "Player";
			PlayerObject player = Player.Scenes.Make("PlayerObject", null, typeof(PlayerObject)).GetComponent<PlayerObject>();
			player.SetPlayer(3);
			Engine.Run(0.1f);
			Assert.Equal(2, YurushitoMan.Count());
			Yurushito first = YurushitoMan.Get(0);
			Assert.NotSame(enemyMovie, first);
			Assert.Same(enemyMovie, YurushitoMan.Get(1));

			// The change to character 5 must give a new object at index 0 while the enemy's movie
			// keeps index 1, with the count still 2.
			player.changePlayer(5);
			Engine.Run(0.1f);
			Assert.Equal(2, YurushitoMan.Count());
			Assert.NotSame(first, YurushitoMan.Get(0));
			Assert.Same(enemyMovie, YurushitoMan.Get(1));

			Engine.LoadNow(Engine.SceneIndex("Menu"));
			Assert.Equal(0, YurushitoMan.Count());
		}
	}
}
