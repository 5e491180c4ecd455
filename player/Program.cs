// Plays the engine's part: starts the game (at the scene named on the command line, if one is),
// then reads one command a line from standard input.
using System;

namespace Player
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			Session.Start(args.Length > 0 ? args[0] : null);
			UnityEngine.Engine.Run(Session.Settle);
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				Console.WriteLine("> " + line);
				if (!Session.Run(line, Console.Out)) break;
			}
			Stubs.GameServer.Stop();
		}
	}
}
