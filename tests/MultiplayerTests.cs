using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Newtonsoft.Json.Linq;
using Xunit;

// Multiplayer through the game server stand-in, with the server and two hosts as processes, as a
// player would run them.
public class MultiplayerTests
{
	const string Race = @"
wait {0}
tap multiplayerGameBTN
until tapToContinue 60
tap acceptBTN
until waitingForBurnout 30
wait 3.5
axis Vertical 1
wait 2.5
axis Vertical 0
until green 30
wait {1}
axis Vertical 1
until finished 30
axis Vertical 0
wait 4
screen
";

	static string Dir { get { return AppContext.BaseDirectory; } }

	static Process Start(string dll, string args, string input, int port, string player)
	{
		var info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(Dir, dll) + "\" " + args)
		{ RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
		info.Environment["PHOTON_SERVER"] = "127.0.0.1:" + port;
		info.Environment["PLAY_GAMES_PLAYER"] = player;
		var p = Process.Start(info);
		if (input != null) { p.StandardInput.Write(input); p.StandardInput.Close(); }
		return p;
	}

	// Both hosts' outputs and prefs files after they ran their inputs against one server.
	static List<Tuple<string, JObject>> Match(string first, string second)
	{
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		var server = Start("PhotonServer.dll", port.ToString(), null, port, "");
		try
		{
			Assert.StartsWith("listening", server.StandardOutput.ReadLine());
			var prefs = new[] { Path.GetTempPath() + Guid.NewGuid() + ".json", Path.GetTempPath() + Guid.NewGuid() + ".json" };
			var hosts = new[] { Start("Host.dll", "--realtime --prefs " + prefs[0], first, port, "ALICE"),
				Start("Host.dll", "--realtime --prefs " + prefs[1], second, port, "BOB") };
			var outputs = hosts.Select(h => h.StandardOutput.ReadToEndAsync()).ToArray();
			foreach (var h in hosts) Assert.True(h.WaitForExit(150000), "a host did not finish");
			var result = new List<Tuple<string, JObject>>();
			for (int i = 0; i < 2; i++)
			{
				result.Add(Tuple.Create(outputs[i].Result, JObject.Parse(File.ReadAllText(prefs[i]))));
				File.Delete(prefs[i]);
			}
			return result;
		}
		finally { server.Kill(); }
	}

	// The result board: the last screen's race info labels.
	static Dictionary<string, string> Board(string output)
	{
		string screen = output.Substring(output.LastIndexOf("screen:"));
		return screen.Split('\n').Where(l => l.StartsWith("  raceInfo")).Select(l => l.Trim().Split(new[] { ": " }, 2, StringSplitOptions.None))
			.ToDictionary(kv => kv[0], kv => kv[1]);
	}

	static int Credits(JObject prefs) { return (int)prefs["ObscuredPrefs"]["credits"]; }
	static int Wins(JObject prefs) { return (int)prefs["PlayerPrefs"]["A3EDF"]; }

	// Job 14: two players match, accept, race; both boards show the same drivers and times, one
	// winner (the earlier launch) gets the win prize and the other the loss prize.
	[Fact]
	public void TwoPlayersMatchRaceAndGetTheirPrizes()
	{
		var r = Match(string.Format(Race, 4, 0), string.Format(Race, 7, 0.3));
		var alice = Board(r[0].Item1);
		var bob = Board(r[1].Item1);
		foreach (string key in new[] { "raceInfoCPU0", "raceInfoCPU1", "raceInfoPLAYER0", "raceInfoPLAYER1" })
			Assert.Equal(alice[key], bob[key]);
		Assert.Contains("ALICE", alice.Values);
		Assert.Contains("BOB", alice.Values);
		Assert.Equal(1, Wins(r[0].Item2));
		Assert.Equal(0, Wins(r[1].Item2));
		Assert.Equal(200, Credits(r[0].Item2));
		Assert.Equal(50, Credits(r[1].Item2));
	}

	// An opponent who leaves mid-race forfeits: the one left racing wins on crossing the line.
	[Fact]
	public void AnOpponentWhoQuitsMidRaceForfeits()
	{
		string quitter = string.Format(Race, 7, 0).Substring(0, string.Format(Race, 7, 0).IndexOf("wait 0"));
		var r = Match(string.Format(Race, 4, 0.5), quitter);
		Assert.Contains("local-player crossed finish line", r[0].Item1);
		Assert.Equal(1, Wins(r[0].Item2));
		Assert.Equal(200, Credits(r[0].Item2));
	}
}
