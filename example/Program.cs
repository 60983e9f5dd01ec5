// The example host: it plays Unity's part for the game's scripts. It registers the two scenes,
// loads "game" and runs frames at a fixed step, feeding input from a script file, and once a second
// of game time prints the state of play and the text drawn that frame.
//
// dotnet run --project example -- [script] [--platform desktop|android] [--screen 480x800]
//                                 [--seed N] [--seconds N]
// Script lines, # starts a comment:  <seconds> press|release <KeyCode>
//                                    <seconds> click <x> <y>
//                                    <seconds> touch <finger> began|moved|ended <x> <y>
// Screen points are pixels from the bottom left.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
	const float Step = 1 / 60f;

	public static void Main(string[] args)
	{
		string script = null;
		float seconds = 30;
		for (int i = 0; i < args.Length; i++) {
			switch (args[i]) {
				case "--platform": Application.platform = args[++i] == "android" ? RuntimePlatform.Android : RuntimePlatform.LinuxPlayer; break;
				case "--screen":
					string[] size = args[++i].Split('x');
					Screen.width = int.Parse(size[0]);
					Screen.height = int.Parse(size[1]);
					break;
				case "--seed": UnityEngine.Random.seed = int.Parse(args[++i]); break;
				case "--seconds": seconds = Number(args[++i]); break;
				default: script = args[i]; break;
			}
		}
		string[][] events = script == null ? new string[0][] : File.ReadAllLines(script)
			.Select(line => line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries)).Where(e => e.Length > 0).ToArray();

		Scenes.Register();
		Application.LoadLevel("game");
		Host.Frame(0);
		int next = 0;
		for (int frame = 1; frame <= seconds / Step; frame++) {
			while (next < events.Length && Number(events[next][0]) <= frame * Step)
				Apply(events[next++]);
			Host.Frame(Step);
			if (frame % 60 == 0)
				Report(frame / 60);
		}
	}

	static float Number(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }

	static void Apply(string[] e)
	{
		Vector2 at = e.Length >= 4 ? new Vector2(Number(e[e.Length - 2]), Number(e[e.Length - 1])) : Vector2.zero;
		switch (e[1]) {
			case "press": Host.Key((KeyCode)Enum.Parse(typeof(KeyCode), e[2]), true); break;
			case "release": Host.Key((KeyCode)Enum.Parse(typeof(KeyCode), e[2]), false); break;
			case "click": Host.Click(at); break;
			case "touch": Host.Touch(int.Parse(e[2]), at, (TouchPhase)Enum.Parse(typeof(TouchPhase), e[3], true)); break;
			default: throw new FormatException("unknown script command: " + string.Join(" ", e));
		}
	}

	static void Report(int second)
	{
		string line = string.Format("[{0,4}s] {1}", second, Host.loadedLevel);
		if (Host.loadedLevel == "game")
			line += string.Format(CultureInfo.InvariantCulture, "  tile ({0},{1})  ${2}  health {3:F2}  hunger {4:F2}  air {5:F2}  lava {6}",
				Mathf.FloorToInt(PlayerControl.instance.position.x), Mathf.FloorToInt(PlayerControl.instance.position.y),
				PlayerControl.coins, PlayerControl.health, PlayerControl.hunger, PlayerControl.air, GameManager.lavaMode ? "on" : "off");
		string[] texts = Host.drawn.Select(b => b.text).Where(t => !string.IsNullOrEmpty(t)).Distinct().ToArray();
		if (texts.Length > 0)
			line += "  | " + string.Join(" | ", texts).Replace("\n", " ");
		Console.WriteLine(line);
	}
}
