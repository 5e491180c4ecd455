using System.IO;

namespace Game.Tests
{
	// The player's commands as the tests type them: a command with its output dropped, and the
	// screen stand-in's text.
	static class Commands
	{
		public static void Run(string command)
		{
			Player.Session.Run(command, TextWriter.Null);
		}

		public static string Show()
		{
			StringWriter output = new StringWriter();
			Player.Session.Show(output);
			return output.ToString();
		}
	}
}
