/*
 * Starts a fresh session from its default scene, waits for Title with the master data files saved,
 * then checks that a touch loads the Map.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class TitleTests
	{
		[Fact]
		public void StartReachesTitleWithTheMasterDataAndATouchLoadsMap()
		{
			Stubs.Settings.PrefsPath = Path.GetTempFileName();
			Player.Session.Start();
			Engine.Run(3f);
			Assert.Equal("Title", Application.loadedLevelName);
			Assert.True(Singleton<DataDownloader>.Instance.CheckDataFilesIsSaved());

			Player.Session.Run("touch", TextWriter.Null);
			Engine.Run(1f);
			Assert.Equal("Map", Application.loadedLevelName);
		}
	}
}
