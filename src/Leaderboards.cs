using UnityEngine;
using Prime31;

public static class Leaderboards {

	// Leaderboard Ids
	const string
		LBID_ET_RECORD = "LEADERBOARD_ID_ET_RECORD",
		LBID_CAREER_BEST_SPEED = "LEADERBOARD_ID_CAREER_BEST_SPEED",
		LBID_CAREER_STARTS = "LEADERBOARD_ID_CAREER_STARTS",
		LBID_CAREER_WINS = "LEADERBOARD_ID_CAREER_WINS",
		LBID_LEVEL_WORLDWIDE_NATIONALS = "LEADERBOARD_ID_LEVEL_WORLDWIDE_NATIONALS",
		LBID_LEVEL_SUMMER_SUPER_NATIONALS = "LEADERBOARD_ID_LEVEL_SUMMER_SUPER_NATIONALS",
		LBID_LEVEL_CHAMPIONSHIP_NATIONALS = "LEADERBOARD_ID_LEVEL_CHAMPIONSHIP_NATIONALS",
		LBID_LEVEL_XTREME_PRO_CHAMPIONSHIP = "LEADERBOARD_ID_LEVEL_XTREME_PRO_CHAMPIONSHIP",
		LBID_CREDITS = "LEADERBOARD_ID_CREDITS",
		LBID_MULTIPLAYER_WINS = "LEADERBOARD_ID_MULTIPLAYER_WINS";
	
	#region Properties
	private static GameManager gm { get { return GameManager.Instance; } }

	private static vehicle playerSettings { get { return gm.player; } }
	#endregion

	#region Public
	// Updates leaderboards with current game information.
	public static void Report() {
		// Report best quarter mile (if raced).
		long bestET = Mathf.RoundToInt(playerSettings.bestET * 1000f);
		// A zero or negative best means no race has been run yet, so nothing is submitted.
		if (bestET > 0) {
			ReportScore(bestET, LBID_ET_RECORD);
		}
		
		// Report best velocity (if raced).
		long bestMPH = Mathf.RoundToInt(playerSettings.bestMPH * 1000f);
		if (bestMPH > 0) {
			ReportScore(bestMPH, LBID_CAREER_BEST_SPEED);
		}
		
		// Report number of starts.
		ReportScore(gm.raceCount, LBID_CAREER_STARTS);
		
		// Report number of wins.
		ReportScore(playerSettings.wins, LBID_CAREER_WINS);

		// Report Worldwide Nationals level.
		ReportScore(gm.level[0]+1, LBID_LEVEL_WORLDWIDE_NATIONALS);

		// Report Summer Super Nationals level.
		ReportScore(gm.level[1]+1, LBID_LEVEL_SUMMER_SUPER_NATIONALS);

		// Report Championship Nationals level.
		ReportScore(gm.level[2]+1, LBID_LEVEL_CHAMPIONSHIP_NATIONALS);

		// Report Xtreme Pro Championship level.
		ReportScore(gm.level[3]+1, LBID_LEVEL_XTREME_PRO_CHAMPIONSHIP);
		
		// Report credits.
		ReportScore((int)gm.credits, LBID_CREDITS);
		
		// Report multiplayer wins.
		ReportScore(playerSettings.wins_MP, LBID_MULTIPLAYER_WINS);
	}
	#endregion
	
	#region Private
	private static void ReportScore(long score, string Id) {
		PlayGameServices.submitScore(Id, score, string.Empty);
	}

	public static void ShowNativePopup() {
		PlayGameServices.showLeaderboards();
	}
	#endregion
}
