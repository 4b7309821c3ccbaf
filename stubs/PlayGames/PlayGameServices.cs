// Stand-in for the Prime31 Google Play Games plug-in: a plain local sign-in, leaderboard and achievement service; not the real plug-in.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using Stubs;

namespace Prime31
{
	public class GPGPlayerInfo
	{
		public string name;
		public string playerId;
	}

	public class GPGAchievementMetadata
	{
		public string achievementId;
		public int completedSteps;
		public int totalSteps;
	}

	public static class GPGManager
	{
		public static event Action<string> authenticationSucceededEvent;

		internal static void authenticationSucceeded(string playerId)
		{
			if (authenticationSucceededEvent != null) authenticationSucceededEvent(playerId);
		}
	}

	public static class PlayGameServices
	{
		static bool signedIn;
		static int generation;   // a sign-in still pending from before ResetForTests is dropped
		static readonly SortedDictionary<string, long> boards = new SortedDictionary<string, long>();
		static List<GPGAchievementMetadata> achievements;

		// A fresh service: signed out, no scores, no achievement progress.
		internal static void ResetForTests()
		{
			generation++;
			signedIn = false;
			boards.Clear();
			achievements = null;
		}

		static string playerName() { return Environment.GetEnvironmentVariable("PLAY_GAMES_PLAYER") ?? ""; }

		// Signs the local player in on a later frame, then raises GPGManager.authenticationSucceededEvent.
		public static void authenticate()
		{
			Debug.Log("PlayGames: authenticate");
			int gen = generation;
			// Sign-in always succeeds here, a frame later and with no sign-in screen, where the
			// real service can show one and can fail.
			Later.Run(() =>
			{
				if (gen != generation) return;
				signedIn = true;
				if (achievements == null)
					achievements = JsonConvert.DeserializeObject<List<GPGAchievementMetadata>>(Later.Resource("achievements.json"));
				string id = getLocalPlayerInfo().playerId;
				Debug.Log("PlayGames: signed in " + id);
				GPGManager.authenticationSucceeded(id);
			});
		}

		public static bool isSignedIn()
		{
			return signedIn;
		}

		public static GPGPlayerInfo getLocalPlayerInfo()
		{
			string name = playerName();
			return new GPGPlayerInfo { name = name, playerId = "player_" + (name == "" ? "local" : name) };
		}

		public static void submitScore(string leaderboardId, long score, string tag)
		{
			Debug.Log("PlayGames: submitScore " + leaderboardId + " " + score + (signedIn ? "" : " (not signed in)"));
			// A Play Games leaderboard keeps each player's best score, but here a lower later
			// score replaces a higher one.
			if (signedIn) boards[leaderboardId] = score;		// the last score submitted
		}

		public static void showLeaderboards()
		{
			var lines = new List<string>();
			foreach (var b in boards) lines.Add(b.Key + " " + b.Value);
			Debug.Log("PlayGames: showLeaderboards " + (signedIn ? string.Join(", ", lines) : "(not signed in)"));
		}

		// Null until signed in; then every achievement of the game with its progress.
		public static List<GPGAchievementMetadata> getAllAchievementMetadata()
		{
			Debug.Log("PlayGames: getAllAchievementMetadata" + (signedIn ? "" : " (not signed in)"));
			return signedIn ? new List<GPGAchievementMetadata>(achievements) : null;
		}

		static GPGAchievementMetadata find(string call, string id, string details)
		{
			var a = signedIn ? achievements.Find(x => x.achievementId == id) : null;
			Debug.Log("PlayGames: " + call + " " + id + details + (!signedIn ? " (not signed in)" : a == null ? " (unknown)" : ""));
			return a;
		}

		public static void revealAchievement(string achievementId)
		{
			// Only logs, while the real call makes a hidden achievement visible.
			find("revealAchievement", achievementId, "");
		}

		public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
		{
			var a = find("unlockAchievement", achievementId, "");
			if (a != null) a.completedSteps = a.totalSteps;
		}

		public static void incrementAchievement(string achievementId, int numSteps)
		{
			var a = find("incrementAchievement", achievementId, " " + numSteps);
			if (a != null && numSteps > 0) a.completedSteps = Math.Min(a.totalSteps, a.completedSteps + numSteps);
		}
	}
}
