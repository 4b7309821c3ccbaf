using UnityEngine;
using System;

[System.Serializable]
public class itemBaseClass {
	public string name;
	public int price;
	public int helmetID;
	/// <summary>
	/// Hidden fields below still serialize, so values assigned at runtime can be saved with the
	/// object.
	/// </summary>
	[HideInInspector]
	public bool canAfford;
	[HideInInspector]
	public itemCategory cat;
	[HideInInspector]
	public int stage;
	public GameObject prefab;
	public string iconSprite;

	public string name_title;
	public string name_content;

	public string info01_title;
	public string info01_content;

	public string info02_title;
	public string info02_content;

	public int sublevel;

	public int grip;
	public int power;
	public int weightReduction;

	public AudioSource sound;
	public float enginePowerBonus;
	public float enginePowerBonusMP;
	public float liveryReflection;
	public int levelRequiredToUnlock;
	/// <summary>
	/// Items default to not purchased, since bool fields start false.
	/// </summary>
	public bool purchased;
	public opponent[] opponents;
	public int[] prizemoney;
	public float trackDifficultyFactor; // Adjusts the difficulty level number that is used to compare with player difficulty level, so not all same levels are actually THE SAME
	public float trackDifficultyFactor2; // Adjusts the probability of cars actually showing on the track (ONLY IF differences due to cd, nitro usage!)
	public float difficultyLevelCap; // Defines what difficulty level the chosen "tougher" vehicle has
}
