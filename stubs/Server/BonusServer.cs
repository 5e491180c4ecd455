// Stand-in for the bonus server, as src/BonusDialogEventHandler.cs asks it: POST /app/index.php
// with a url-encoded form named by `proc` (user registration, the friend-introduction reward and
// friend codes) and GET /api/index.php?mode=SpecialPresent (bonus codes). The users it issues,
// their tokens, the codes and friend codes they used and the rewards owed to them are kept in the
// file Settings.BonusUsersPath, read when it starts and written on each change; bonus codes and
// the two friend presents come from its data file Server/BonusData.txt.
// Form answers are "key=value" lines, each ended by CR LF.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Stubs
{
	public static class BonusServer
	{
		/// <summary>The game's APP_CODE: every request names it, and every issued ID starts with it.</summary>
		public const string AppCode = "ADP";

		/// <summary>Item keys of a bonus code's counts, in the order the game reads them.</summary>
		static readonly string[] CountOrder = { "turn", "time", "longinus", "life", "yuruball_n", "star", "coin", "yuruball_s", "yuruball_ss", "impact" };

		class Present
		{
			public string Code;
			public string Item;
			public int Count;
			/// <summary>For a friend bonus, the friend's ID; "" for an introduction reward.</summary>
			public string Friend = "";
		}

		class User
		{
			public string Id;
			public string Token;
			/// <summary>Friend bonuses offered by inp_check_present_friends, by present code.</summary>
			public readonly Dictionary<string, Present> Offers = new Dictionary<string, Present>();
			/// <summary>IDs of the friends whose code this user has used.</summary>
			public readonly HashSet<string> Friends = new HashSet<string>();
			/// <summary>Rewards for friends who used this user's ID, oldest first.</summary>
			public readonly List<Present> Owed = new List<Present>();
			/// <summary>Bonus codes this user has used.</summary>
			public readonly HashSet<string> Codes = new HashSet<string>(StringComparer.Ordinal);
		}

		static readonly Dictionary<string, User> byId = new Dictionary<string, User>();
		static readonly Dictionary<string, User> byToken = new Dictionary<string, User>();

		// The users file holds the users' fields as they stand, the read-only sets filled in place.
		static readonly JsonSerializerOptions usersFormat = new JsonSerializerOptions { IncludeFields = true, PreferredObjectCreationHandling = JsonObjectCreationHandling.Populate };

		/// <summary>Bonus code → the counts it grants, as the answer line.</summary>
		static Dictionary<string, string> codes;
		static Present friendPresent;
		static Present introducePresent;

		/// <summary>Adds the bonus server's routes. Other modes of /api/index.php go to the route
		/// that was there before, or answer 404.</summary>
		public static void Register()
		{
			Load();
			GameServer.Routes["/app/index.php"] = App;
			Func<GameServer.Request, GameServer.Response> other;
			GameServer.Routes.TryGetValue("/api/index.php", out other);
			GameServer.Routes["/api/index.php"] = request =>
			{
				Dictionary<string, string> query = Fields(request.Query);
				if (request.Method == "GET" && Get(query, "mode") == "SpecialPresent")
					return SpecialPresent(query);
				return other != null ? other(request) : GameServer.Response.Text("Not Found", 404);
			};
		}

		// --- POST /app/index.php --------------------------------------------------------------------

		static GameServer.Response App(GameServer.Request request)
		{
			if (request.Method != "POST")
				return GameServer.Response.Text("Not Found", 404);
			Dictionary<string, string> form = Fields(request.Body);
			if (Get(form, "app_code") != AppCode || Get(form, "pw") != Settings.BonusPassword)
				return Answer("status", "NG");
			string proc = Get(form, "proc");
			if (proc == "create_user")
				return CreateUser();

			User user;
			if (!byToken.TryGetValue(Get(form, "access_token"), out user))
				return Answer("status", "NG");
			switch (proc)
			{
				case "remuneration_check":
					return RemunerationCheck(user);
				case "inp_check_present_friends":
					return CheckFriend(user, Get(form, "friends_code"));
				case "update_present":
					return UpdatePresent(user, form);
				default:
					return Answer("status", "NG");
			}
		}

		// A new user: an unused ID of the app code and nine digits, and a token.
		static GameServer.Response CreateUser()
		{
			User user = new User();
			do
				user.Id = AppCode + RandomNumberGenerator.GetInt32(1000000000).ToString("D9");
			while (byId.ContainsKey(user.Id));
			user.Token = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
			byId[user.Id] = user;
			byToken[user.Token] = user;
			SaveUsers();
			return Answer("status", "OK", "app_uid", user.Id, "access_token", user.Token);
		}

		// The oldest reward owed for an introduction, if any.
		static GameServer.Response RemunerationCheck(User user)
		{
			if (user.Owed.Count == 0)
				return Answer("status", "NG");
			return Offer(user.Owed[0], "status", "OK");
		}

		// A friend code is good when it is an issued ID other than the user's own that the user has
		// not used yet; the friend bonus is then offered under a new present code.
		static GameServer.Response CheckFriend(User user, string friendId)
		{
			if (friendId == user.Id || !byId.ContainsKey(friendId))
				return Answer("status", "NG", "friends_status", "NG");
			if (user.Friends.Contains(friendId))
				return Answer("status", "NG", "friends_status", "OK");
			Present present = NewPresent(friendPresent, friendId);
			user.Offers[present.Code] = present;
			SaveUsers();
			return Offer(present, "status", "OK", "friends_status", "OK");
		}

		// Hands over a present the server offered: with no friend code the oldest introduction reward,
		// with one the friend bonus offered for it, which also owes that friend an introduction reward.
		static GameServer.Response UpdatePresent(User user, Dictionary<string, string> form)
		{
			string code = Get(form, "present_code");
			string friendId = Get(form, "friends_code");
			Present present;
			if (friendId == "")
				present = user.Owed.Count > 0 && user.Owed[0].Code == code ? user.Owed[0] : null;
			else if (user.Friends.Contains(friendId))
				return Answer("status", "NG", "friends_status", "OK");
			else if (!user.Offers.TryGetValue(code, out present) || present.Friend != friendId)
				present = null;
			if (present == null || Get(form, "item_no") != present.Item || Get(form, "item_cnt") != present.Count.ToString())
				return Answer("status", "NG");

			if (friendId == "")
			{
				user.Owed.RemoveAt(0);
				SaveUsers();
				return Answer("status", "OK", "item_no", present.Item, "item_cnt", present.Count.ToString());
			}
			user.Offers.Remove(code);
			user.Friends.Add(friendId);
			byId[friendId].Owed.Add(NewPresent(introducePresent, ""));
			SaveUsers();
			return Answer("status", "OK", "friends_status", "OK", "item_no", present.Item, "item_cnt", present.Count.ToString());
		}

		static Present NewPresent(Present kind, string friendId)
		{
			return new Present
			{
				Code = Convert.ToHexString(RandomNumberGenerator.GetBytes(8)).ToLowerInvariant(),
				Item = kind.Item,
				Count = kind.Count,
				Friend = friendId,
			};
		}

		static GameServer.Response Offer(Present present, params string[] pairs)
		{
			List<string> all = new List<string>(pairs);
			all.AddRange(new[] { "present_code", present.Code, "item_no", present.Item, "item_cnt", present.Count.ToString() });
			return Answer(all.ToArray());
		}

		// --- GET /api/index.php?mode=SpecialPresent -------------------------------------------------

		// The counts of a bonus code for an issued user, once per user; "unset password." for an
		// empty code and "error" for everything else that is wrong.
		static GameServer.Response SpecialPresent(Dictionary<string, string> query)
		{
			User user;
			if (!byId.TryGetValue(Get(query, "user_id"), out user))
				return GameServer.Response.Text("error");
			string code = Get(query, "password");
			if (code == "")
				return GameServer.Response.Text("unset password.");
			string counts;
			if (!codes.TryGetValue(code, out counts) || !user.Codes.Add(code))
				return GameServer.Response.Text("error");
			SaveUsers();
			return GameServer.Response.Text(counts);
		}

		// --- data and formats -----------------------------------------------------------------------

		/// <summary>Reads the users file (none, or an empty one, holds no users) and
		/// Server/BonusData.txt next to the program: "code &lt;code&gt; &lt;item&gt;=&lt;count&gt;,…"
		/// lines, and "friend &lt;item&gt; &lt;count&gt;" and "introduce &lt;item&gt; &lt;count&gt;" for the
		/// friend bonus and the introduction reward. '#' starts a comment line.
		/// </summary>
		static void Load()
		{
			byId.Clear();
			byToken.Clear();
			string path = Settings.BonusUsersPath;
			if (File.Exists(path) && new FileInfo(path).Length > 0)
				foreach (User user in JsonSerializer.Deserialize<List<User>>(File.ReadAllText(path), usersFormat))
				{
					byId[user.Id] = user;
					byToken[user.Token] = user;
				}
			codes = new Dictionary<string, string>(StringComparer.Ordinal);
			foreach (string raw in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Server", "BonusData.txt")))
			{
				string line = raw.Trim();
				if (line == "" || line.StartsWith("#"))
					continue;
				string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
				if (words[0] == "code")
					codes[words[1]] = Counts(words[2]);
				else if (words[0] == "friend")
					friendPresent = new Present { Item = words[1], Count = int.Parse(words[2]) };
				else if (words[0] == "introduce")
					introducePresent = new Present { Item = words[1], Count = int.Parse(words[2]) };
				else
					throw new InvalidDataException("BonusData.txt: " + line);
			}
		}

		static void SaveUsers()
		{
			File.WriteAllText(Settings.BonusUsersPath, JsonSerializer.Serialize(new List<User>(byId.Values), usersFormat));
		}

		// "star=3,coin=100" → the ten counts in the game's order: "0,0,0,0,0,3,100,0,0,0".
		static string Counts(string items)
		{
			int[] counts = new int[CountOrder.Length];
			foreach (string item in items.Split(','))
			{
				string[] pair = item.Split('=');
				int index = Array.IndexOf(CountOrder, pair[0]);
				if (index < 0)
					throw new InvalidDataException("BonusData.txt: unknown item " + pair[0]);
				counts[index] += int.Parse(pair[1]);
			}
			return string.Join(",", counts);
		}

		/// <summary>Url-encoded "name=value&amp;…" fields, decoded; a repeated name keeps its last value.</summary>
		static Dictionary<string, string> Fields(string encoded)
		{
			Dictionary<string, string> fields = new Dictionary<string, string>();
			foreach (string pair in encoded.Split('&'))
			{
				if (pair == "")
					continue;
				int eq = pair.IndexOf('=');
				string name = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
				fields[name] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
			}
			return fields;
		}

		static string Get(Dictionary<string, string> fields, string name)
		{
			string value;
			return fields.TryGetValue(name, out value) ? value : "";
		}

		/// <summary>"key=value" lines, each ended by CR LF, from alternating keys and values.</summary>
		static GameServer.Response Answer(params string[] pairs)
		{
			StringBuilder text = new StringBuilder();
			for (int i = 0; i < pairs.Length; i += 2)
				text.Append(pairs[i]).Append('=').Append(pairs[i + 1]).Append("\r\n");
			return GameServer.Response.Text(text.ToString());
		}
	}
}
