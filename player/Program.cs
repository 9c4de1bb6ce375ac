// The start's command loop: taps and typing from standard input, frames in between, and what the
// screen shows after each command. With --server PORT it first starts the game server stand-in on
// that loopback port and points the game at it.
using System;
using UnityEngine;

namespace Player
{
	static class Program
	{
		const string HELP = "commands: tap NAME | type NAME TEXT | wait SECONDS | quit";

		static void Main(string[] args)
		{
			int at = Array.IndexOf(args, "--server");
			if (at >= 0) {
				new GameServer(int.Parse(args[at + 1])).Start();
				Environment.SetEnvironmentVariable("PIZZA_SERVER_URL", string.Format("http://127.0.0.1:{0}/", args[at + 1]));
			}
			Console.WriteLine(HELP);
			Game.Build();
			Engine.Step(Game.STEP);
			Console.Write(Game.ScreenText());
			string line;
			while ((line = Console.ReadLine()) != null) {
				string[] words = line.Trim().Split(' ', 3);
				bool done = true;
				switch (words[0]) {
				case "tap":
					done = words.Length > 1 && Game.Tap(words[1]);
					break;
				case "type":
					done = words.Length > 1 && Game.Type(words[1], words.Length > 2 ? words[2] : string.Empty);
					break;
				case "wait":
					float seconds = 0f;
					done = words.Length > 1 && float.TryParse(words[1], out seconds);
					if (done)
						Game.Wait(seconds);
					break;
				case "quit":
					return;
				default:
					Console.WriteLine(HELP);
					continue;
				}
				if (!done)
					Console.WriteLine("nothing done: " + line);
				Engine.Step(Game.STEP);
				Console.WriteLine("----");
				Console.Write(Game.ScreenText());
			}
		}
	}
}
