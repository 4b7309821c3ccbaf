/*
 * Stores a player vehicle's upgrade stages, livery, helmet and racing series alongside references
 * to its spawned parts and controllers. It also keeps offline and multiplayer race statistics and
 * tournament results, with runtime-only state hidden from the Inspector.
 */
using UnityEngine;
[System.Serializable]
public class vehicle
{

	public GameObject prefab;
		public int engine_stage;
		public int tire_stage;
		public int chassis_stage;
	
		public int engine5_substage;
		public int tire5_substage;
		public int chassis5_substage;
	public int racingSeries;
		public int livery;
	public string playername;
	public GameObject go;
	/// <summary>
	/// Spawned part instances and their spawn points are hidden from the Inspector.
	/// </summary>
	[HideInInspector]
	public GameObject engine;
	[HideInInspector]
	public Transform engineSP;
	[HideInInspector]
	public GameObject tyre;
	[HideInInspector]
	public  Transform tireSP;
	[HideInInspector]
	public GameObject chassis;
	public vehicleControllerScript controller;
	[HideInInspector]
	public soundController soundContrllr;
	[HideInInspector]
	public CrashController _crashController;
	public float RT;
	public float bestRT;
	public float ET;
	public float bestET;
	public float TT;
	public float bestTT;
	
	public float MPH;
	public float bestMPH;
	public int wins;
	public int winsPercent;
		[HideInInspector]
		public int losses;
	[HideInInspector]
	public int firstoffline;
	//TOURNEY
	[HideInInspector]
	public int finalsParticipated;
	[HideInInspector]
	public int finalsWon;
	[HideInInspector]
	public GameObject liveryPart;
	[HideInInspector]
	public GameObject helmetPart;
	[HideInInspector]
	public int lane;
	[HideInInspector]
	public bool hasWon;
	[HideInInspector]
	public bool wonFinal;
	[HideInInspector]
	public bool isDisqualified;
	//MULTIPLAYER
	[HideInInspector]
	public int MP_trackID;
	/// <summary>
	/// Starts as helmet 1 unless a serialized value replaces it.
	/// </summary>
	public int helmetID = 1;
	/// <summary>
	/// Multiplayer bests and wins are tracked apart from the offline figures above.
	/// </summary>
	public float bestRT_MP;
	public float bestET_MP;
	public float bestMPH_MP;
	public int wins_MP;
	[HideInInspector]
	public int firstoffline_MP;
	[HideInInspector]
	public int laneMP = 2;
}
