// Starts the game as a phone does and plays the commands read from standard input, one a line.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

static class Program
{
	static int Main(string[] args)
	{
		string prefs = "playerprefs.txt";
		int seed = Environment.TickCount;
		// The i + 1 bound keeps args[++i] in range, so a flag given last without a value is
		// ignored.
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--prefs") prefs = args[++i];
			else if (args[i] == "--seed") seed = int.Parse(args[++i], CultureInfo.InvariantCulture);
		}
		GameHost.Start(seed, prefs);
		string line;
		// Reading stops at end of input or once a command has made the engine request a quit.
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			var words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			// Blank lines and lines starting with # are skipped without being echoed.
			if (words.Length == 0 || words[0].StartsWith("#")) continue;
			Console.WriteLine("> " + line.Trim());
			// A failing command prints its inner exception's message when there is one, and
			// reading goes on.
			try { Run(words, line.Trim()); }
			catch (Exception e) { Console.WriteLine("error: " + (e.InnerException ?? e).Message); }
		}
		// Quits here only when no command has already made the engine request it.
		if (!Engine.QuitRequested) GameHost.Quit();
		return 0;
	}

	/// <summary>
	/// The invariant culture makes "0.5" parse the same whatever the machine's locale.
	/// </summary>
	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static void Run(string[] w, string line)
	{
		switch (w[0])
		{
			case "load": GameHost.Load(w[1]); break;
			case "tap": GameHost.Tap(w[1], w.Length > 2 ? int.Parse(w[2], CultureInfo.InvariantCulture) : 0); break;
			case "tapat": GameHost.TapAt(F(w[1]), F(w[2])); break;
			case "drag": GameHost.Drag(F(w[1]), F(w[2]), F(w[3]), F(w[4])); break;
			case "key": GameHost.Key((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true)); break;
			// The text is the rest of the line after the target word, inner spaces kept: "type
			// Name  Big Bob" types "Big Bob" into Name.
			case "type": GameHost.Type(w[1], line.Substring(line.IndexOf(w[1], line.IndexOf(' ')) + w[1].Length).Trim()); break;
			case "wait": GameHost.Wait(F(w[1])); break;
			case "call":
				var result = GameHost.Call(w[1], w[2], w.Skip(3).ToArray());
				// Null results and enumerators are not printed.
				if (result != null && !(result is System.Collections.IEnumerator)) Console.WriteLine(result);
				break;
			case "show": Console.Write(GameHost.Show(w[1])); break;
			case "tree": Console.Write(GameHost.Tree(w.Length > 1 ? w[1] : null)); break;
			case "prefs": Console.Write(GameHost.Prefs()); break;
			case "quit": GameHost.Quit(); break;
			default: Console.WriteLine("unknown command " + w[0]); break;
		}
	}
}
