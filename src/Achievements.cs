/*
 * Maps the player's saved progress onto Play Game Services achievements. CheckForCompletion reads
 * player and inventory state from the GameManager singleton. For each rule it either unlocks an
 * achievement through ReportCompleted or sends step counts through ReportProgress. Entries are
 * picked by fixed position in the Database list, so that list's order must match the rules here.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;

#region Classes
[System.Serializable]
public class AchievementData {

	public string name;
	public int increments;
	public string ID_IOS, ID_ANDROID;
	public bool hidden;

	public AchievementData() {}
	
	#region Properties
	public string Id {
		get {
			string ret = ID_ANDROID;
			return ret;
		}
	}
	#endregion
	
	#region Public
	// Returns current percent complete; between 0 and 100.
	public float GetPercentCompleted(float current) {
		// A zero increment count would divide by zero, so it counts as done; e.g. current 3 of 12
		// gives 25, and 15 of 12 clamps to 100.
		if (increments == 0) return 100;
		float ratio = ((float)current / (float)increments) * 100f;
		return Mathf.Clamp(ratio, 0f, 100f);
	}
	#endregion
}
#endregion

public static class Achievements {
	
	#region Properties
	private static GameManager gm { get { return GameManager.Instance; } }

	private static vehicle playerSettings { get { return gm.player; } }

	public static List<AchievementData> achievements { get { return Database.Instance.achievements; } }
	#endregion
	
	#region Public
	// Checks whether each achievement is completed and reports if so.
	public static void CheckForCompletion() {
		
		// WIN A RACE
		if (gm.player.hasWon) {
			// This value is passed as the total step count, and ReportProgress sends only the part
			// the service hasn't recorded yet.
			int currentSteps = gm.round[0];
			ReportProgress(achievements[0], currentSteps);
		}
			
		// MULTIPLAYER WIN
		if (playerSettings.wins_MP > 0) {
			ReportCompleted(achievements[1]);
		}
		
		// UPGRADED ENGINE, CHASSIS, OR TIRES
		if (playerSettings.engine_stage > 0 || playerSettings.chassis_stage > 0 || playerSettings.tire_stage > 0) {
			ReportCompleted(achievements[2]);
		}
		
		// Store arrays for convenient sorting.
		var engine = gm.inventory[4].items;
		var cars = gm.inventory[5].items;
		// Engine items at positions 31 and 41 are skipped by the check below; the fixed indices
		// tie this check to the inventory layout.
		var defaultEngine = engine[31];
		var nitrous = engine[41];
		
		// COLLECT '70s TUNING PARTS
		bool has70sTuningPart = false;
		foreach (var item in engine) {
			if (item.purchased) {
				if (item==defaultEngine || item==nitrous) continue;
				has70sTuningPart = true;
				break;
			}
		}
		// Cars are searched only when no qualifying engine item was found, and the first car is
		// skipped.
		if (!has70sTuningPart) {
			var defaultCar = cars[0];
			foreach (var item in cars) {
				if (item.purchased) {
					if (item==defaultCar) continue;
					has70sTuningPart = true;
					break;
				}
			}
		}
		if (has70sTuningPart) {
			ReportCompleted(achievements[3]);
		}
		
		// PURCHASE GAUGE 1 UPGRADE
		if ( gm.inventory[3].items[1].purchased ) {
			ReportCompleted(achievements[4]);
		}

		// PURCHASE GAUGE 2 UPGRADE
		if ( gm.inventory[3].items[2].purchased ) {
			ReportCompleted(achievements[5]);
		}

		// PURCHASE GAUGE 3 UPGRADE
		if( gm.inventory[3].items[3].purchased ) {
			ReportCompleted(achievements[6]);
		}

		// EXCELLENT TUNING
		int currentStage = 0;
		currentStage += playerSettings.engine_stage;
		currentStage += playerSettings.chassis_stage;
		currentStage += playerSettings.tire_stage;
		// The three stages are summed into a total; e.g. stages 2, 1 and 3 report 6.
		ReportProgress(achievements[7], currentStage);

		if ( gm.inventory[3].items[3].purchased ) {
			// One is added to the stored level before sending it as the step total, and only once
			// the third gauge upgrade is bought.
			ReportProgress(achievements[8], gm.level[3] + 1);
		}
	}
	#endregion
	
	#region Private
	private static void ReportCompleted(AchievementData achievement) {
		Debug.Log("ACHIEVEMENTS: ReportCompleted() for " + achievement.name);
		if (achievement.hidden) {
			PlayGameServices.revealAchievement(achievement.Id);
		}
		PlayGameServices.unlockAchievement(achievement.Id, true);
	}
	
	private static void ReportProgress(AchievementData achievement, int currentSteps) {
		var metaData = PlayGameServices.getAllAchievementMetadata();
		// Without metadata there is no count of completed steps to compare against, so nothing is
		// sent.
		if (metaData==null) {
			Debug.Log ("ACHIEVEMENTS.ReportProgress() canceled because metadata was null!");
			return;
		}
		var data = metaData.Find (x => x.achievementId==achievement.Id);
		if (data==null) {
			Debug.Log ("ACHIEVEMENTS.ReportProgress() canceled because metadata had no entry for " + achievement.name + "!");
			return;
		}
		// The service keeps the running total, so only the difference is incremented; e.g. 5
		// against 3 completed sends 2, while 3 or fewer sends nothing.
		var progress = currentSteps - data.completedSteps;
		Debug.Log ("ACHIEVEMENTS.ReportProgress() STATUS - " + achievement.name + " currentSteps= " + currentSteps + " completedSteps= " + data.completedSteps + " progress= " + progress);
		if (progress > 0) {
			Debug.Log ("ACHIEVEMENTS.ReportProgress() Reporting " + progress + " progress for " + achievement.name);
			PlayGameServices.incrementAchievement(achievement.Id, progress);
		}
	}
	#endregion
}
