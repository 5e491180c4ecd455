/*
 * Tests of the login bonus that the Map starts: the constructor gives each test an empty prefs
 * file and continuity day 1, and Dispose puts back the prefs path and time offset. Launch reaches
 * the title past the tutorial, then VisitMap goes on to the Map and lets the game run. TakeBonus
 * records the stock of every key the prize table can grant, taps a bag, and takes the newest
 * history entry as the prize. It then checks that each of those counts moved by exactly that prize
 * and that the calendar closes. Count reads the life key from the lives and every other key from
 * the item stock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using pumpkin.display;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class LoginBonusTests : IDisposable
	{
		/// <summary>
		/// Read when each test's instance is built, before the constructor or the test changes
		/// them, so Dispose can put them back.
		/// </summary>
		readonly string prefs = Stubs.Settings.PrefsPath;
		readonly double offset = Stubs.Settings.TimeOffsetSeconds;

		public LoginBonusTests()
		{
			// A new empty file, so no login history or last visit is left over from earlier tests.
			Stubs.Settings.PrefsPath = Path.GetTempFileName();
			// The tests expect day 2 after the first bonus and day 3 after the next.
			Singleton<TestGlobalData>.Instance.ContinuityLoginDay = 1;
		}

		public void Dispose()
		{
			Stubs.Settings.PrefsPath = prefs;
			Stubs.Settings.TimeOffsetSeconds = offset;
		}

		// A launch of this test's device, past the tutorial, to the title.
		static void Launch()
		{
			Commands.LaunchPastTutorial(Stubs.Settings.PrefsPath);
		}

		// To the Map, where MapManager starts the login bonus: a touch at the title, else the
		// footer's Menu and Map.
		static void VisitMap(float seconds = 2f)
		{
			if (Application.loadedLevelName == "Title")
				Commands.Run("touch");
			else
			{
				Commands.Run("tap HeaderFooter/Footer/Menu");
				Commands.Run("tap HeaderFooter/Footer/Map");
			}
			// APrizeOfWeightZeroIsNeverDrawn passes 0.5 so it can edit the rates while the Map is
			// still running, then runs the remaining 1.5 seconds itself.
			Engine.Run(seconds);
		}

		static LoginBonusRepositories Repositories()
		{
			return GameObject.Find("UIRoot").transform.Find("LoginBonusObject/LoginEventHendler").GetComponent<LoginBonusRepositories>();
		}

		static int Count(string key)
		{
			// Lives are counted from LifeRepositories, so a prize of lives is checked against the
			// available life count.
			return key == ItemDataRepositories.LIFE_MAX ? Singleton<LifeRepositories>.Instance.GetAvailableLifeCount() : Singleton<ItemDataRepositories>.Instance.GetItemCount(key);
		}

		static MovieClip Clip(Transform picture, params string[] children)
		{
			// Given no names, this returns the picture's own clip; each name steps one child
			// deeper.
			MovieClip clip = picture.GetComponent<MovieClipBehaviour>().movieClip;
			foreach (string child in children)
				clip = (MovieClip)clip.getChildByName(child);
			return clip;
		}

		// Taps a bag, then touches twice: past the opened bags, and to close the calendar. Returns the prize.
		static LoginBonusData TakeBonus(string bag, TextWriter log)
		{
			LoginBonusRepositories repositories = Repositories();
			Dictionary<string, int> before = new Dictionary<string, int>();
			// Every key of every prize is recorded, not only the drawn one, so a count that
			// changes outside the prize also fails the check below; a key that repeats is only
			// written again with the same count.
			foreach (LoginBonusData entry in repositories.GetLoginData().item)
				foreach (Dictionary<string, int> unit in entry.itemtype)
					foreach (string key in unit.Keys)
						before[key] = Count(key);

			Player.Session.Run("tap " + bag, TextWriter.Null);
			List<LoginBonusData> history = repositories.GetUserLoginBonusHistoryList();
			// The tap must have added the drawn prize to the end of the history.
			LoginBonusData prize = history[history.Count - 1];
			Dictionary<string, int> expected = new Dictionary<string, int>(before);
			foreach (Dictionary<string, int> unit in prize.itemtype)
				foreach (KeyValuePair<string, int> item in unit)
					expected[item.Key] += item.Value;
			foreach (string key in before.Keys)
				Assert.Equal(expected[key], Count(key));

			TextWriter console = Console.Out;
			// Only this touch's console output goes to the caller's writer, and finally restores
			// the console even if Run throws.
			Console.SetOut(log);
			try
			{
				Player.Session.Run("touch", TextWriter.Null);
			}
			finally
			{
				Console.SetOut(console);
			}
			Assert.NotNull(GameObject.Find("UIRoot/LoginBonusObject/CalendarParent/" + bag));
			Player.Session.Run("touch", TextWriter.Null);
			Engine.Run(1.5f);
			Assert.Null(GameObject.Find("LoginBonusObject"));
			return prize;
		}

		[Fact]
		public void TheFirstMapVisitOfAServerDayShowsTheBagsAndATapGrantsItsPrize()
		{
			Launch();
			VisitMap();
			Assert.NotNull(GameObject.Find("LoginBonusBag8"));
			LoginBonusData first = TakeBonus("LoginBonusBag4", TextWriter.Null);
			// The bonus moved the continuity day from 1 to 2.
			Assert.Equal(2, Singleton<TestGlobalData>.Instance.ContinuityLoginDay);

			VisitMap();
			// A second visit on the same server day shows no bags.
			Assert.Null(GameObject.Find("LoginBonusObject"));

			// 86400 seconds moves the server clock to the next day.
			Stubs.Settings.TimeOffsetSeconds = 24 * 60 * 60;
			Launch();
			VisitMap();
			Assert.NotNull(GameObject.Find("LoginBonusBag8"));
			TakeBonus("LoginBonusBag0", TextWriter.Null);
			Assert.Equal(3, Singleton<TestGlobalData>.Instance.ContinuityLoginDay);
			Assert.Equal(2, Repositories().GetUserLoginBonusHistoryList().Count);
			// The calendar shows yesterday's prize in the first slot and numbers the slots from day 1.
			string icon = new List<string>(first.itemtype[0].Keys)[0];
			Transform calendar = GameObject.Find("UIRoot").transform.Find("LoginBonusObject/CalendarParent");
			Assert.Equal(icon, Clip(calendar.Find("CalendarDay01/Picture"), "ItemBagMC", "ItemIconMC1").currentLabel);
			Assert.Equal("2", calendar.Find("CalendarDay02/Label").GetComponent<UILabel>().text);
		}

		[Fact]
		public void The16thBonusStartsANewBlockOf15DaysOnTheCalendar()
		{
			Launch();
			// A separate component loads the saved history and adds 15 entries for days 1 to 15,
			// so the Map's draw is the 16th.
			LoginBonusRepositories earlier = new GameObject("Earlier").AddComponent<LoginBonusRepositories>();
			earlier.LoadLoginBonusHistoryList();
			for (int day = 1; day <= 15; day++)
			{
				Singleton<TestGlobalData>.Instance.ContinuityLoginDay = day;
				earlier.AddLoginBonusHistoryList(earlier.GetLoginData().item[0]);
			}
			Singleton<TestGlobalData>.Instance.ContinuityLoginDay = 16;

			VisitMap();
			StringWriter log = new StringWriter();
			TakeBonus("LoginBonusBag2", log);
			// Only the new day-16 entry is left, so the history was started again.
			Assert.Single(Repositories().GetUserLoginBonusHistoryList());
			Transform calendar = GameObject.Find("UIRoot").transform.Find("LoginBonusObject/CalendarParent");
			Assert.Equal("16", calendar.Find("CalendarDay01/Label").GetComponent<UILabel>().text);
			Assert.Equal("30", calendar.Find("CalendarDay15/Label").GetComponent<UILabel>().text);
			// Day 16 is one day after the special prize of day 15, so the next one is 4 days away.
			Assert.Contains("LoginBonusBack.Calendar(4, ", log.ToString());
		}

		[Fact]
		public void APrizeOfWeightZeroIsNeverDrawn()
		{
			Launch();
			VisitMap(0.5f);
			List<LoginBonusData> prizes = Repositories().GetLoginData().item;
			// With every weight 0 and the last at 1, only the last prize can be drawn; Assert.Same
			// checks it is that very object.
			foreach (LoginBonusData prize in prizes)
				prize.itemrate = 0;
			prizes[prizes.Count - 1].itemrate = 1;
			Engine.Run(1.5f);
			Assert.Same(prizes[prizes.Count - 1], TakeBonus("LoginBonusBag0", TextWriter.Null));
		}

		[Fact]
		public void The1stOfJanuaryIsANewDayAfterThe31stOfDecember()
		{
			// Thirty seconds past midnight on 1 January of next year, while the saved last time is
			// 23 o'clock on 31 December of the year before.
			DateTime newYear = new DateTime(DateTime.Now.Year + 1, 1, 1, 0, 0, 30);
			Stubs.Settings.TimeOffsetSeconds = (newYear - DateTime.Now).TotalSeconds;
			PlayerPrefs.SetInt("__LifeRepositories__LastTime__Year", newYear.Year - 1);
			PlayerPrefs.SetInt("__LifeRepositories__LastTime__Month", 12);
			PlayerPrefs.SetInt("__LifeRepositories__LastTime__Day", 31);
			PlayerPrefs.SetInt("__LifeRepositories__LastTime__Hour", 23);
			Launch();
			VisitMap();
			Assert.NotNull(GameObject.Find("LoginBonusBag8"));
		}
	}
}
