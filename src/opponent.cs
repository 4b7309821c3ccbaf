/*
 * Holds one opponent's part indices, reaction and engine-power bonus ranges, race results with
 * their bests, and tournament counts, serialized for Inspector editing.
 */
using System;
using UnityEngine;
[System.Serializable]
public class opponent {
	public string name;
	public string track;
	public int helmetID;
	public int engine;
	public int chassis;
	public int tire;
	public int livery;
	
	/// <summary>
	/// Reaction bounds default to 0.05 and 0.15.
	/// </summary>
	public float reaction_min = 0.05f;
	public float reaction_max = 0.15f;
	
	/// <summary>
	/// Per-race figures stay hidden, unlike their best counterparts.
	/// </summary>
	[HideInInspector]
	public float reaction;
	public float bestReaction;
	[HideInInspector]
	public float ET;
	public float bestET;
	[HideInInspector]
	public float TT;
	[HideInInspector]
	public float speed;
	public float bestSpeed;
	public int wins;
	public int raceCount;
	public int finalsParticipated;
	public int finalsWon;
	public float enginePowerBonusMin = 0.99f;
	public float enginePowerBonusMax = 1.01f;
}
