// Plays the engine's part: starts the game, then reads one command a line from standard input.
using System;

namespace Player
{
	public static class Program
	{
		public static void Main()
		{
			Session.Start();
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
