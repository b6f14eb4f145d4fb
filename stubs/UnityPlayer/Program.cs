// Stand-in of the Unity player: registers the scenes, loads the first one, runs the frame loop on
// the virtual clock and plays typed commands (stdin or --script) as the user's input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Bitverse.Unity.Gui;
using UnityEngine;

static class Program
{
	const float Settle = 0.1f, Boot = 2f;

	static int Main(string[] args)
	{
		string scene = "_init", script = null, data = "data";
		var platform = RuntimePlatform.WindowsEditor;
		int seed = -1;
		for (int i = 0; i < args.Length; i++)
		{
			string v = i + 1 < args.Length ? args[i + 1] : null;
			switch (args[i])
			{
				case "--scene": scene = v; break;
				case "--script": script = v; break;
				case "--data": data = v; break;
				case "--platform": platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), v, true); break;
				case "--seed": seed = int.Parse(v, CultureInfo.InvariantCulture); break;
				default:
					Console.Error.WriteLine("usage: UnityPlayer [--scene NAME] [--script FILE] [--data DIR] [--platform NAME] [--seed N]");
					return 2;
			}
			i++;
		}
		Directory.CreateDirectory(data);
		EngineHost.persistentDataPath = Path.GetFullPath(data);
		EngineHost.platform = platform;
		if (seed >= 0)
		{
			UnityEngine.Random.InitState(seed);
			Game.random = new System.Random(seed);
		}
		Scenes.Register();
		// The later scenes read the country table that _init builds; a start past _init builds it first.
		if (scene != "_init") Safe(Country.Initialize);
		Safe(() => EngineHost.LoadScene(scene));
		Safe(() => EngineHost.Advance(Boot));

		TextReader input = script != null ? new StreamReader(script) : Console.In;
		string line;
		while (!EngineHost.QuitRequested && (line = input.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			bool quit = false;
			Safe(() => quit = !Run(line));
			if (quit) break;
			Safe(() => EngineHost.Advance(Settle));
		}
		return 0;
	}

	static void Safe(Action a)
	{
		try { a(); }
		catch (Exception e) { Console.WriteLine("error: " + e); }
	}

	static bool Run(string line)
	{
		int sp = line.IndexOf(' ');
		string cmd = sp < 0 ? line : line.Substring(0, sp), rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
		var t = Split(rest);
		switch (cmd)
		{
			case "click":
				Report(BitHost.Click(Unquote(rest)), rest);
				break;
			case "drag":
				if (t.Count != 2) { Console.WriteLine("drag needs two names (quote names with spaces)"); break; }
				Report(BitHost.Drag(t[0], t[1]), t[0]);
				break;
			case "type":
				if (t.Count < 1) { Console.WriteLine("type needs a name"); break; }
				int n = rest.StartsWith("\"") ? rest.IndexOf('"', 1) + 1 : (rest + " ").IndexOf(' ');
				Report(BitHost.Type(t[0], Unquote(rest.Substring(n).Trim())), t[0]);
				break;
			case "key":
				// Mouse0..Mouse2 (Unity's key names for the mouse buttons) press a mouse button.
				int button;
				Action<bool> press;
				if (t[0].StartsWith("mouse", StringComparison.OrdinalIgnoreCase) && int.TryParse(t[0].Substring(5), out button))
					press = down => Input.SetMouseButton(button, down);
				else
				{
					var key = (KeyCode)Enum.Parse(typeof(KeyCode), t[0], true);
					press = down => Input.SetKey(key, down);
				}
				// `key K down` ... `key K up` hold it over other commands (the debug drag of a player).
				if (t.Count > 1 && (t[1] == "down" || t[1] == "up")) { press(t[1] == "down"); EngineHost.Step(); break; }
				press(true);
				if (t.Count > 1) EngineHost.Advance(Num(t[1])); else EngineHost.Step();
				press(false);
				break;
			case "mouse":
				// Puts the mouse over the pitch point X Z as the match camera shows it; `key Mouse0` then clicks there.
				Input.SetMousePosition(Cam.game.WorldToScreenPoint(new Vector3(Num(t[0]), 0, Num(t[1]))));
				break;
			case "wait":
				EngineHost.Advance(Num(t[0]));
				break;
			case "screen":
				foreach (var s in BitHost.Screen()) Console.WriteLine(s);
				break;
			case "world":
				World();
				break;
			case "quit":
				return false;
			default:
				Console.WriteLine("unknown command: " + cmd);
				break;
		}
		return true;
	}

	static void Report(bool ok, string name)
	{
		if (!ok) Console.WriteLine("no control (or disabled): " + name);
	}

	static float Num(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	static string Unquote(string s)
	{
		return s.Length > 1 && s.StartsWith("\"") && s.EndsWith("\"") ? s.Substring(1, s.Length - 2) : s;
	}

	static List<string> Split(string s)
	{
		var l = new List<string>();
		var b = new StringBuilder();
		bool q = false;
		foreach (char c in s + " ")
		{
			if (c == '"') q = !q;
			else if (c == ' ' && !q) { if (b.Length > 0) l.Add(b.ToString()); b.Length = 0; }
			else b.Append(c);
		}
		return l;
	}

	// The stand-in of the 3D view: each visible object that draws something.
	static void World()
	{
		foreach (var go in EngineHost.Objects)
		{
			if (!go.activeInHierarchy) continue;
			var r = go.GetComponent<Renderer>();
			var tm = go.GetComponent<TextMesh>();
			if ((r == null || !r.enabled) && tm == null) continue;
			var p = go.transform.position;
			var up = go.transform.parent;
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0}{1} \"{2}\" ({3:0.00}, {4:0.00}, {5:0.00})",
				up != null ? up.name + "/" : "", go.name, tm != null ? tm.text : "", p.x, p.y, p.z));
		}
	}
}
