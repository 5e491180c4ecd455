using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class LifeTests : IDisposable
	{
		readonly string prefs = Stubs.Settings.PrefsPath;
		readonly double offset = Stubs.Settings.TimeOffsetSeconds;
		readonly string address;

		public LifeTests()
		{
			Stubs.GameServer.Start();
			address = Stubs.Settings.ServerAddress;
		}

		public void Dispose()
		{
			Stubs.Settings.PrefsPath = prefs;
			Stubs.Settings.ServerAddress = address;
			Stubs.Settings.TimeOffsetSeconds = offset;
		}

		static LifeRepositories Lives { get { return Singleton<LifeRepositories>.Instance; } }

		// A launch of this test's device: boot and logo (LogoManager.Start calls
		// LifeRepositories.init), then the Map and the Menu, whose header (HeaderEventHandler)
		// asks the time server when it starts, recovers the lives from the saved server time and
		// counts down every frame.
		static void Launch()
		{
			Commands.OpenFooterScene("Menu", Stubs.Settings.PrefsPath);
		}

		[Fact]
		public void ALifeComesBackPer600SecondsOfServerTimeUpToFive()
		{
			Stubs.Settings.PrefsPath = Path.GetTempFileName();
			Launch();
			Assert.Equal(LifeRepositories.DownloadStatus.Success, Lives.GetStatus());
			Assert.Equal(5, Lives.GetAvailableLifeCount());
			Lives.ConsumeLifeCount();
			// The second life is spent a moment later, so the timer saved with it is under 600 s.
			Engine.Run(0.2f);
			Lives.ConsumeLifeCount();
			Assert.Equal(3, Lives.GetAvailableLifeCount());
			// Two lives to go: the running timer and one full 600 s after it.
			Assert.InRange(Lives.GetSecondsToFull(), 1190, 1200);

			Stubs.Settings.TimeOffsetSeconds = 600;
			Launch();
			Assert.Equal(4, Lives.GetAvailableLifeCount());
			int next = Lives.GetSecondsToNext();
			Assert.InRange(next, 590, 599);
			Engine.Run(2f);
			Assert.InRange(Lives.GetSecondsToNext(), next - 3, next - 1);

			Stubs.Settings.TimeOffsetSeconds = 1200;
			Launch();
			Assert.Equal(5, Lives.GetAvailableLifeCount());
			Engine.Run(2f);
			Assert.Equal(5, Lives.GetAvailableLifeCount());
			Assert.Equal(0, Lives.GetSecondsToFull());
			Assert.Equal(0, Lives.GetSecondsToNext());
		}

		[Fact]
		public void WithoutTheTimeServerTheCountIsKeptAndNoTimerRuns()
		{
			Stubs.Settings.PrefsPath = Path.GetTempFileName();
			Launch();
			Lives.ConsumeLifeCount();
			TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
			closed.Start();
			Stubs.Settings.ServerAddress = "http://127.0.0.1:" + ((IPEndPoint)closed.LocalEndpoint).Port;
			closed.Stop();

			Launch();
			Assert.Equal(LifeRepositories.DownloadStatus.Failure, Lives.GetStatus());
			Assert.Equal(4, Lives.GetAvailableLifeCount());
			float toFull = Lives.GetSecondsToFull();
			Engine.Run(2f);
			Assert.Equal(4, Lives.GetAvailableLifeCount());
			Assert.Equal(toFull, Lives.GetSecondsToFull());

			// A time host that answers with a page other than the time (here the shop catalogue)
			// counts as no time server too.
			Stubs.Settings.ServerAddress = address;
			Commands.LaunchPastTutorial(Stubs.Settings.PrefsPath);
			Stubs.Settings.ServerAddress = address + "/shop/items.json?";
			Commands.Run("touch");
			Commands.Run("tap HeaderFooter/Footer/Menu");
			Assert.Equal(LifeRepositories.DownloadStatus.Failure, Lives.GetStatus());
			Assert.Equal(4, Lives.GetAvailableLifeCount());
		}
	}
}
