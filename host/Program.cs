// The host: does the engine player's part for the game. It installs the game's start
// (GameSetup), opens scene 0, runs frames and feeds the commands typed on stdin, one a line:
//   wait S | until STATE [S] | tap NAME | hold NAME | release NAME | key KEY | axis NAME V |
//   tilt X | pause | resume | screen        (# starts a comment)
// Options: --prefs FILE (default prefs.json), --realtime (frames paced to the clock), --screen WxH.
using System;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;

static class Program
{
	static bool realtime;
	static readonly Stopwatch clock = Stopwatch.StartNew();
	static long frames;

	static int Main(string[] args)
	{
		string prefs = "prefs.json";
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--prefs") prefs = args[++i];
			else if (args[i] == "--realtime") realtime = true;
			else if (args[i] == "--screen")
			{
				string[] wh = args[++i].Split('x');
				Screen.SetResolution(int.Parse(wh[0]), int.Parse(wh[1]), true);
			}
		}
		Engine.Reset();
		PlayerPrefs.FilePath = prefs;
		GameSetup.Install();
		Application.LoadLevel(0);
		Frame();

		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			int hash = line.IndexOf('#');
			string[] cmd = (hash >= 0 ? line.Substring(0, hash) : line).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (cmd.Length == 0) continue;
			Console.WriteLine("> " + string.Join(" ", cmd));
			try { Run(cmd); }
			catch (Exception e) { Console.WriteLine("error: " + e.Message); }
		}
		if (Engine.QuitRequested) Console.WriteLine("quit");
		return 0;
	}

	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static void Run(string[] cmd)
	{
		switch (cmd[0])
		{
			case "wait": Frames(Number(cmd[1])); break;
			case "until":
				float limit = cmd.Length > 2 ? Number(cmd[2]) : 60f;
				for (int n = 0; n < limit / 0.02f && !Engine.QuitRequested && State() != cmd[1]; n++) Frame();
				Console.WriteLine(State() == cmd[1] ? "until: " + cmd[1] : "until: timed out in " + State());
				break;
			case "tap":
			case "hold":
			case "release":
				GameObject target = UITouch.FindVisible(cmd[1]);
				if (target == null) { Console.WriteLine("error: no visible " + cmd[1]); break; }
				if (cmd[0] == "tap") UITouch.Tap(target);
				else if (cmd[0] == "hold") UITouch.Hold(target);
				else UITouch.Release(target);
				Frame();
				break;
			case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), cmd[1])); Frame(); break;
			case "axis": Input.SetAxis(cmd[1], Number(cmd[2])); break;
			case "tilt": Input.acceleration = new Vector3(Number(cmd[1]), 0, 0); break;
			case "pause": Engine.ApplicationPause(true); Frame(); break;
			case "resume": Engine.ApplicationPause(false); Frame(); break;
			case "screen": Console.Write(UITouch.Screen()); break;
			default: Console.WriteLine("error: unknown command " + cmd[0]); break;
		}
	}

	static string State() { return GameManager.Instance == null ? "none" : GameManager.Instance.gameState.ToString(); }

	static void Frames(float seconds)
	{
		for (int n = 0; n < Math.Round(seconds / 0.02f) && !Engine.QuitRequested; n++) Frame();
	}

	// With --realtime each frame takes 20 ms of the clock.
	static void Frame()
	{
		Engine.Frame();
		frames++;
		if (!realtime) return;
		long ahead = frames * 20 - clock.ElapsedMilliseconds;
		if (ahead > 0) Thread.Sleep((int)ahead);
	}
}
