using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A fresh game world for one test, built through GameSetup and the engine loop as the host does,
// with its own prefs file. Console output (the game's log and the stand-ins' lines) is kept in Log.
public sealed class World : IDisposable
{
	public readonly string PrefsPath;
	readonly StringWriter log = new StringWriter();
	readonly TextWriter console = Console.Out;

	// plain and obscured: prefs written to the file before the game starts.
	public World(object plain = null, object obscured = null, string prefsPath = null)
	{
		PrefsPath = prefsPath ?? Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");
		if (plain != null || obscured != null)
		{
			var file = File.Exists(PrefsPath) ? JObject.Parse(File.ReadAllText(PrefsPath)) : new JObject();
			if (plain != null) file["PlayerPrefs"] = Merge(file["PlayerPrefs"], plain);
			if (obscured != null) file["ObscuredPrefs"] = Merge(file["ObscuredPrefs"], obscured);
			File.WriteAllText(PrefsPath, file.ToString());
		}
		Console.SetOut(log);
		Engine.Reset();
		PlayerPrefs.FilePath = PrefsPath;
		GameSetup.Install();
		Application.LoadLevel(0);
		Wait(4);
	}

	// Prefs whose keys hold spaces: P("track00 round", 3, "player lane", 1...).
	public static Dictionary<string, object> P(params object[] kv)
	{
		var d = new Dictionary<string, object>();
		for (int i = 0; i < kv.Length; i += 2) d[(string)kv[i]] = kv[i + 1];
		return d;
	}

	static JObject Merge(JToken old, object values)
	{
		var o = old as JObject ?? new JObject();
		o.Merge(JObject.FromObject(values));
		return o;
	}

	public GameManager M { get { return GameManager.Instance; } }
	public UIManager UI { get { return UIManager.Instance; } }
	public string Log { get { return log.ToString(); } }
	public string Screen { get { return UITouch.Screen(); } }

	public void Frame() { Engine.Frame(); }
	public void Wait(float seconds) { for (int i = 0; i < Math.Round(seconds / 0.02f); i++) Engine.Frame(); }

	public void Until(gamestate state, float seconds = 60)
	{
		for (int i = 0; i < seconds / 0.02f && M.gameState != state; i++) Engine.Frame();
		Assert.Equal(state, M.gameState);
	}

	public bool Visible(string name) { return UITouch.FindVisible(name) != null; }

	GameObject Find(string name)
	{
		GameObject go = UITouch.FindVisible(name);
		Assert.True(go != null, name + " is not visible");
		return go;
	}
	public void Tap(string name) { UITouch.Tap(Find(name)); Engine.Frame(); }
	public void Hold(string name) { UITouch.Hold(Find(name)); Engine.Frame(); }
	public void Release(string name) { UITouch.Release(Find(name)); Engine.Frame(); }
	public void Key(KeyCode key) { Input.PressKey(key); Engine.Frame(); }
	public void Throttle(float value) { Input.SetAxis("Vertical", value); }

	// The text of a visible label, or null.
	public string Label(string name)
	{
		string line = Screen.Split('\n').FirstOrDefault(l => l.StartsWith("  " + name + ": "));
		return line == null ? null : line.Substring(name.Length + 4);
	}

	// From the main menu to TAP TO CONTINUE on a track, through the tutorial pages if they show.
	public void OpenRace(int track = 1)
	{
		Tap("raceBTN");
		Tap("track0" + track + "BTN");
		Wait(1.5f);
		foreach (string page in new[] { "tutorialPage1", "tutorialPage2", "tutorialPage3" })
			if (Visible(page)) Tap(page);
		Until(gamestate.tapToContinue);
	}

	// TAP TO CONTINUE, the burnout, then the tree up to green.
	public void StageToGreen()
	{
		Tap("tapToContinue");
		Wait(1);
		Throttle(1);
		Wait(2);
		Throttle(0);
		Until(gamestate.green, 20);
	}

	// A launch right at green, then the run to the result board.
	public void LaunchAndFinish()
	{
		Throttle(1);
		Until(gamestate.racing, 2);
		Until(gamestate.tapToContinue, 30);
		Throttle(0);
		Wait(1.5f);
	}

	public void Dispose()
	{
		Console.SetOut(console);
		Engine.Reset();
		PlayerPrefs.FilePath = null;
		if (File.Exists(PrefsPath)) File.Delete(PrefsPath);
	}
}
