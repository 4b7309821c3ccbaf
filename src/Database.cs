using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Game data kept across loads: the achievements (in the order Achievements.CheckForCompletion
/// indexes them) and the store purchases (four credit packs, then unlock everything).
/// </summary>
public class Database : MonoBehaviour {
	
	public static Database Instance;
	
	public List<AchievementData> achievements;
	public List<PurchaseData> purchases;
	
	void Awake(){
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}
}
