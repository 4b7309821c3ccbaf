/*
 * Copies the player's saved progress between the fields of a GameManager and the device's
 * key-value preference store, in both directions. load reads every key into m and into the
 * UIManager singleton; save writes the same values back under the same key strings. Most values go
 * through plain PlayerPrefs, while currency, upgrade stages, cosmetics selection and a few
 * purchase flags go through ObscuredPrefs, so each key must be read back with the same API that
 * wrote it. Booleans are stored as integers, and several settings use an inverted 0/1 mapping that
 * load and save must keep in step. m, its arrays and UIManager.Instance must all exist before
 * either method is called.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// MonoBehaviour holding two scene references, two private bool-to-int helpers and the paired load
/// and save routines. It keeps no state of its own between calls: everything it reads ends up in m
/// or UIManager.Instance, and everything it writes comes from there, so the last save before a load
/// decides what load sees.
/// </summary>
public class prefsManager : MonoBehaviour
{
	/// <summary>
	/// GameManager that both load and save read from and write into. It must be assigned before
	/// either method runs; every statement in both methods dereferences it, so a missing reference
	/// throws on the first statement of each.
	/// </summary>
	public GameManager m;

	public UIMainMenu mainmenu;

	/// <summary>
	/// Encodes a bool as 1 for true and 0 for false under the given key. Static and private, so it
	/// is shared by load and save only; GetBool relies on exactly this encoding when reading the
	/// value back.
	/// </summary>
	private static void SetBool(string name, bool value)
	{
		PlayerPrefs.SetInt(name, value ? 1 : 0);
	}

	/// <summary>
	/// Treats only a stored 1 as true. A key that was never written makes PlayerPrefs.GetInt return
	/// its default of 0, so every flag read this way starts out false on a fresh install; any other
	/// stored integer, such as 2, also reads as false.
	/// </summary>
	private static bool GetBool(string name)
	{
		return PlayerPrefs.GetInt(name) == 1;
	}

	#region UPGRADES
	/// <summary>
	/// Fills m and the UIManager hint flags from stored preferences and returns true once every
	/// assignment has run. It never checks whether keys exist, so on a first launch every field
	/// gets the store's default (0 or 0f) except where a fallback or fix-up step below changes it.
	/// Array indices are hard-coded, so the arrays on m must already be allocated at the sizes
	/// these lines reach, or an IndexOutOfRangeException stops the load part-way with some fields
	/// updated and others not.
	/// </summary>
	public bool load ()
	{	
		// EVERYTHING!!!

		m.blueprintingPurchased[0] = GetBool ("blueprinted engine00");
		// Eleven slots, indices 0 through 10, keyed with a two-digit suffix such as "blueprinted
		// engine07". m.blueprintingPurchased must have length at least 11, and save writes the
		// identical eleven keys, so the suffix and index must move together if slots are added.
		m.blueprintingPurchased [1] = GetBool ("blueprinted engine01");
		m.blueprintingPurchased [2] = GetBool ("blueprinted engine02");
		m.blueprintingPurchased [3] = GetBool ("blueprinted engine03");
		m.blueprintingPurchased [4] = GetBool ("blueprinted engine04");
		m.blueprintingPurchased [5] = GetBool ("blueprinted engine05");
		m.blueprintingPurchased [6] = GetBool ("blueprinted engine06");
		m.blueprintingPurchased [7] = GetBool ("blueprinted engine07");
		m.blueprintingPurchased [8] = GetBool ("blueprinted engine08");
		m.blueprintingPurchased [9] = GetBool ("blueprinted engine09");
		m.blueprintingPurchased [10] = GetBool ("blueprinted engine10");
		
		// Read through ObscuredPrefs rather than PlayerPrefs, matching save; reading this key with
		// plain PlayerPrefs would not find the value ObscuredPrefs stored.
		m.player.racingSeries = ObscuredPrefs.GetInt ("player racingSeries");
		// Plain integer counter; a missing key loads as 0.
		m.screenshotCount = PlayerPrefs.GetInt ("screenshotCount");

		// Single-player personal bests are kept under keys carrying a "car00" prefix, while the
		// fields use the names bestRT, bestET and bestMPH; the key text and field name differ, so
		// search by key string when tracing these values. Each loads as 0f until first written.
		m.player.bestRT = PlayerPrefs.GetFloat ("car00 best Reaction Time");
		m.player.bestET = PlayerPrefs.GetFloat ("car00 best Lap Time");
		m.player.bestMPH = PlayerPrefs.GetFloat ("car00 best Lap Speed");

		// Multiplayer counterparts of the bests above, stored under keys that match their field
		// names.
		m.player.bestRT_MP = PlayerPrefs.GetFloat ("bestRT_MP");
		m.player.bestET_MP = PlayerPrefs.GetFloat ("bestET_MP");
		m.player.bestMPH_MP = PlayerPrefs.GetFloat ("bestMPH_MP");
		
		// Crash and race totals are plain integers; missing keys give 0.
		m.crashCount = PlayerPrefs.GetInt ("car00 crash count");

		m.raceCount = PlayerPrefs.GetInt ("car00 race count");
		// Multiplayer race total, kept separately from the single-player count read on the
		// previous line.
		m.raceCount_MP = PlayerPrefs.GetInt ("raceCount_MP");

		// Per-player finals statistics, stored apart from the per-opponent finals figures read in
		// the scoreboard section further down.
		m.player.finalsParticipated = PlayerPrefs.GetInt ("player finalsParticipated");
		m.player.finalsWon = PlayerPrefs.GetInt ("player finalsWon");

		// Counters and values for single-player and multiplayer are paired under keys differing
		// only by an "_MP" suffix; save writes both members of each pair.
		m.firstofflineRaceCount = PlayerPrefs.GetInt ("firstofflineRaceCount");
		m.firstofflineRaceCount_MP = PlayerPrefs.GetInt ("firstofflineRaceCount_MP");

		m.player.firstoffline = PlayerPrefs.GetInt ("firstoffline");
		m.player.firstoffline_MP = PlayerPrefs.GetInt ("firstoffline_MP");

		// Single-player win total. The multiplayer win total is stored under a separate key read
		// further down.
		m.player.wins = PlayerPrefs.GetInt ("car00 wins");

		// Purchase flag read with ObscuredPrefs.GetBool, unlike the integer-encoded flags read
		// through GetBool elsewhere; save writes it with ObscuredPrefs.SetBool.
		m.EverythingUnlockedPurchased = ObscuredPrefs.GetBool ("EverythingUnlockedPurchased");

		// Integer tally under a key containing a space; save uses the same spelling.
		m.NPC_wins = PlayerPrefs.GetInt ("NPC wins");
		
		// Stored 1 sets the flag true and stored 0 sets it false. A missing key returns 0, so a
		// fresh install gets false. Any other stored integer matches neither test and leaves
		// m.gamecenter_active at whatever value it already held.
		if (PlayerPrefs.GetInt ("gamecenter_active") == 1) {
			m.gamecenter_active = true;
		}
		if (PlayerPrefs.GetInt ("gamecenter_active") == 0) {
			m.gamecenter_active = false;
		}

		// The encoding is inverted against the value: stored 0, including a missing key, means
		// firstRun is true, and stored 1 means false. save always writes 1 here, so after the
		// first save every later load sets firstRun false. Other stored integers leave the field
		// unchanged.
		if (PlayerPrefs.GetInt ("first run") == 0) {
			m.firstRun = true;
		}
		if (PlayerPrefs.GetInt ("first run") == 1) {
			m.firstRun = false;
		}

		// Camera mode index restored as stored; missing key gives mode 0.
		m.camMode = PlayerPrefs.GetInt ("camera mode");
		
		// Stored 0 turns tilt steering on and any nonzero value turns it off, so a missing key (0)
		// leaves tilt steering enabled by default. save writes 0 for true and 1 for false, keeping
		// this mapping symmetric.
		m.tiltSteering = (PlayerPrefs.GetInt ("4ANDSIC") == 0); 
		// Uses the overload with an explicit default, so a missing key yields 1f instead of 0f;
		// sensitivity therefore starts at 1 on a fresh install, and a stored 0 still loads as 0.
		m.SteeringSensitivity = PlayerPrefs.GetFloat ("WJDKL7Q", 1f);

		// Same inverted scheme as the first-run flag: stored 0, or a missing key, enables sound;
		// stored 1 disables it. Values other than 0 and 1 leave m.soundOption untouched. save
		// writes 0 for true and 1 for false.
		if (PlayerPrefs.GetInt ("soundOption") == 0) {
			m.soundOption = true;
		}
		if (PlayerPrefs.GetInt ("soundOption") == 1) {
			m.soundOption = false;
		}

		// Multiplayer win total, read from a key whose name does not follow the descriptive style
		// of the neighbouring keys; save writes the same key string, so both sides must be changed
		// together.
		m.player.wins_MP = PlayerPrefs.GetInt ("A3EDF");
	
		// Upgrade stages for engine, tire and chassis are read through ObscuredPrefs; a missing
		// key gives stage 0.
		m.player.engine_stage = ObscuredPrefs.GetInt ("player engine_stage");
		m.player.tire_stage = ObscuredPrefs.GetInt ("player tire_stage");
		m.player.chassis_stage = ObscuredPrefs.GetInt ("player chassis_stage");

		// Sub-stage counters for the three upgrade lines, also held in ObscuredPrefs and loading
		// as 0 when absent.
		m.player.engine5_substage = ObscuredPrefs.GetInt ("player engine5_substage");
		m.player.tire5_substage = ObscuredPrefs.GetInt ("player tire5_substage");
		m.player.chassis5_substage = ObscuredPrefs.GetInt ("player chassis5_substage");

		// Equipped helmet and livery indices come from ObscuredPrefs. Loading a selection does not
		// check that the matching inventory item is marked purchased.
		m.player.helmetID = ObscuredPrefs.GetInt ("player helmet");
		m.player.livery = ObscuredPrefs.GetInt ("player livery");

		// Lane is kept in plain PlayerPrefs.
		m.player.lane = PlayerPrefs.GetInt ("player lane");
		// 0 is the missing-key default, so a never-saved lane becomes 2 instead. This also means a
		// lane stored as 0 can never be restored: it always reads back as 2.
		if(m.player.lane == 0)
		{
			m.player.lane = 2;
		}
				
		// Credit balance is read through ObscuredPrefs, the same API save uses for it.
		m.credits = ObscuredPrefs.GetInt ("credits");
		// Current and fallback player names are plain strings; a missing key yields GetString's
		// default.
		m.player.playername = PlayerPrefs.GetString ("playername");
        m.fallbackPlayername = PlayerPrefs.GetString("fallbackPlayername");
		// Opponent count restored as stored; 0 when absent.
		m.OpponentNum = PlayerPrefs.GetInt ("OpponentNum");

		// Unlimited-credits flag uses the 1-means-true encoding of GetBool, so it is false unless
		// save previously wrote 1.
		m.unlimitedCredits = GetBool("unlimitedCredits");
        // The two hint flags live on UIManager.Instance, not on m, so that singleton must exist
        // before load runs; a missing key means the hint has not yet been shown.
        UIManager.Instance.shownUpgradesHint = GetBool("shownUpgradesHint");
        UIManager.Instance.shownTrackHint = GetBool("shownTrackHint");

		// TRACK
		m.level [0] = PlayerPrefs.GetInt ("track00 level");
		// Per-track level for tracks 00 through 03; m.level needs at least four entries.
		m.level [1] = PlayerPrefs.GetInt ("track01 level");
		m.level [2] = PlayerPrefs.GetInt ("track02 level");
		m.level [3] = PlayerPrefs.GetInt ("track03 level");
		
		// Per-track round for the same four tracks, read before the fix-up that follows.
		m.round [0] = PlayerPrefs.GetInt ("track00 round");
		m.round [1] = PlayerPrefs.GetInt ("track01 round");
		m.round [2] = PlayerPrefs.GetInt ("track02 round");
		m.round [3] = PlayerPrefs.GetInt ("track03 round");
		
		// A round of 0, which is what a never-saved track returns, is bumped to 1, so rounds start
		// counting from 1. Example: no "track02 round" key gives 0, then m.round[2] becomes 1. A
		// stored negative value is left as is.
		if (m.round [0] == 0) m.round [0]++;
		if (m.round [1] == 0) m.round [1]++;
		if (m.round [2] == 0) m.round [2]++;
		if (m.round [3] == 0) m.round [3]++;

		// Item 0 of each of the first four categories is marked purchased without reading any key,
		// so the base part or track is always owned; save likewise starts writing these categories
		// at item 01. Items 1 through 10 of category 0 come from "inventory_engineNN" keys, so the
		// items array needs at least 11 entries.
		m.inventory [0].items [0].purchased = true;
		m.inventory [0].items [1].purchased = GetBool ("inventory_engine01");
		m.inventory [0].items [2].purchased = GetBool ("inventory_engine02");
		m.inventory [0].items [3].purchased = GetBool ("inventory_engine03");
		m.inventory [0].items [4].purchased = GetBool ("inventory_engine04");
		m.inventory [0].items [5].purchased = GetBool ("inventory_engine05");
		m.inventory [0].items [6].purchased = GetBool ("inventory_engine06");
		m.inventory [0].items [7].purchased = GetBool ("inventory_engine07");
		m.inventory [0].items [8].purchased = GetBool ("inventory_engine08");
		m.inventory [0].items [9].purchased = GetBool ("inventory_engine09");
		m.inventory [0].items [10].purchased = GetBool ("inventory_engine10");
		
		// Category 1 follows the same pattern with "inventory_chassisNN" keys: item 0 forced true,
		// items 1 through 10 read from storage.
		m.inventory [1].items [0].purchased = true;
		m.inventory [1].items [1].purchased = GetBool ("inventory_chassis01");
		m.inventory [1].items [2].purchased = GetBool ("inventory_chassis02");
		m.inventory [1].items [3].purchased = GetBool ("inventory_chassis03");
		m.inventory [1].items [4].purchased = GetBool ("inventory_chassis04");
		m.inventory [1].items [5].purchased = GetBool ("inventory_chassis05");
		m.inventory [1].items [6].purchased = GetBool ("inventory_chassis06");
		m.inventory [1].items [7].purchased = GetBool ("inventory_chassis07");
		m.inventory [1].items [8].purchased = GetBool ("inventory_chassis08");
		m.inventory [1].items [9].purchased = GetBool ("inventory_chassis09");
		m.inventory [1].items [10].purchased = GetBool ("inventory_chassis10");
		
		// Category 2 repeats the pattern with "inventory_tireNN" keys, item 0 forced true and
		// items 1 through 10 loaded.
		m.inventory [2].items [0].purchased = true;
		m.inventory [2].items [1].purchased = GetBool ("inventory_tire01");
		m.inventory [2].items [2].purchased = GetBool ("inventory_tire02");
		m.inventory [2].items [3].purchased = GetBool ("inventory_tire03");
		m.inventory [2].items [4].purchased = GetBool ("inventory_tire04");
		m.inventory [2].items [5].purchased = GetBool ("inventory_tire05");
		m.inventory [2].items [6].purchased = GetBool ("inventory_tire06");
		m.inventory [2].items [7].purchased = GetBool ("inventory_tire07");
		m.inventory [2].items [8].purchased = GetBool ("inventory_tire08");
		m.inventory [2].items [9].purchased = GetBool ("inventory_tire09");
		m.inventory [2].items [10].purchased = GetBool ("inventory_tire10");
		
		// Category 3 holds four entries: item 0 is always purchased and items 1 to 3 are read from
		// bare "trackNN" keys. The same category's items also carry the opponents arrays filled in
		// the scoreboard section.
		m.inventory [3].items [0].purchased = true;
		m.inventory [3].items [1].purchased = GetBool ("track01");
		m.inventory [3].items [2].purchased = GetBool ("track02");
		m.inventory [3].items [3].purchased = GetBool ("track03");
		
		// Unlike the other categories, livery item 0 is read from its key rather than forced true,
		// so it stays unowned until a 1 is saved under "livery00". The livery keys run from
		// livery00 to livery44, covering 45 items.
		m.inventory [4].items [0].purchased = GetBool ("livery00");
		m.inventory [4].items [1].purchased = GetBool ("livery01");
		m.inventory [4].items [2].purchased = GetBool ("livery02");
		m.inventory [4].items [3].purchased = GetBool ("livery03");
		m.inventory [4].items [4].purchased = GetBool ("livery04");
		m.inventory [4].items [5].purchased = GetBool ("livery05");
		m.inventory [4].items [6].purchased = GetBool ("livery06");
		m.inventory [4].items [7].purchased = GetBool ("livery07");
		m.inventory [4].items [8].purchased = GetBool ("livery08");
		m.inventory [4].items [9].purchased = GetBool ("livery09");
		
		// Items 10 to 19 of category 4; each key suffix equals the item index, so a new livery
		// needs a matching key in both load and save.
		m.inventory [4].items [10].purchased = GetBool ("livery10");
		m.inventory [4].items [11].purchased = GetBool ("livery11");
		m.inventory [4].items [12].purchased = GetBool ("livery12");
		m.inventory [4].items [13].purchased = GetBool ("livery13");
		m.inventory [4].items [14].purchased = GetBool ("livery14");
		m.inventory [4].items [15].purchased = GetBool ("livery15");
		m.inventory [4].items [16].purchased = GetBool ("livery16");
		m.inventory [4].items [17].purchased = GetBool ("livery17");
		m.inventory [4].items [18].purchased = GetBool ("livery18");
		m.inventory [4].items [19].purchased = GetBool ("livery19");
		
		// Items 20 to 29, read the same way.
		m.inventory [4].items [20].purchased = GetBool ("livery20");
		m.inventory [4].items [21].purchased = GetBool ("livery21");
		m.inventory [4].items [22].purchased = GetBool ("livery22");
		m.inventory [4].items [23].purchased = GetBool ("livery23");
		m.inventory [4].items [24].purchased = GetBool ("livery24");
		m.inventory [4].items [25].purchased = GetBool ("livery25");
		m.inventory [4].items [26].purchased = GetBool ("livery26");
		m.inventory [4].items [27].purchased = GetBool ("livery27");
		m.inventory [4].items [28].purchased = GetBool ("livery28");
		m.inventory [4].items [29].purchased = GetBool ("livery29");
		
		// Items 30 to 39, with item 31 handled as an exception on the next line.
		m.inventory [4].items [30].purchased = GetBool ("livery30");
		// Item 31 is set purchased without consulting storage, so whatever save stores under
		// "livery31" has no effect on the loaded value.
		m.inventory [4].items [31].purchased = true;   // AMERICA
		m.inventory [4].items [32].purchased = GetBool ("livery32");
		m.inventory [4].items [33].purchased = GetBool ("livery33");
		m.inventory [4].items [34].purchased = GetBool ("livery34");
		m.inventory [4].items [35].purchased = GetBool ("livery35");
		m.inventory [4].items [36].purchased = GetBool ("livery36");
		m.inventory [4].items [37].purchased = GetBool ("livery37");
		m.inventory [4].items [38].purchased = GetBool ("livery38");
		m.inventory [4].items [39].purchased = GetBool ("livery39");
		
		// Items 40 to 44 of category 4, with item 41 handled as an exception.
		m.inventory [4].items [40].purchased = GetBool ("livery40");
		// Like item 31, item 41 is marked purchased directly without reading a key, so it is owned
		// on every load.
		m.inventory [4].items [41].purchased = true;  // RACINGSERIES
		m.inventory [4].items [42].purchased = GetBool ("livery42");
		m.inventory [4].items [43].purchased = GetBool ("livery43");
		// Highest livery index read; inventory[4].items must hold at least 45 entries.
		m.inventory [4].items [44].purchased = GetBool ("livery44");

		// Category 5: item 0 is forced true and items 1 through 36 are read from "helmetNN" keys,
		// so the items array needs at least 37 entries.
		m.inventory [5].items [0].purchased = true;
		m.inventory [5].items [1].purchased = GetBool ("helmet01");
		m.inventory [5].items [2].purchased = GetBool ("helmet02");
		m.inventory [5].items [3].purchased = GetBool ("helmet03");
		m.inventory [5].items [4].purchased = GetBool ("helmet04");
		m.inventory [5].items [5].purchased = GetBool ("helmet05");
		m.inventory [5].items [6].purchased = GetBool ("helmet06");
		m.inventory [5].items [7].purchased = GetBool ("helmet07");
		m.inventory [5].items [8].purchased = GetBool ("helmet08");
		m.inventory [5].items [9].purchased = GetBool ("helmet09");
		m.inventory [5].items [10].purchased = GetBool ("helmet10");
		m.inventory [5].items [11].purchased = GetBool ("helmet11");
		m.inventory [5].items [12].purchased = GetBool ("helmet12");
		m.inventory [5].items [13].purchased = GetBool ("helmet13");
		m.inventory [5].items [14].purchased = GetBool ("helmet14");
		m.inventory [5].items [15].purchased = GetBool ("helmet15");
		m.inventory [5].items [16].purchased = GetBool ("helmet16");
		m.inventory [5].items [17].purchased = GetBool ("helmet17");
		m.inventory [5].items [18].purchased = GetBool ("helmet18");
		m.inventory [5].items [19].purchased = GetBool ("helmet19");
		m.inventory [5].items [20].purchased = GetBool ("helmet20");
		m.inventory [5].items [21].purchased = GetBool ("helmet21");
		m.inventory [5].items [22].purchased = GetBool ("helmet22");
		m.inventory [5].items [23].purchased = GetBool ("helmet23");
		m.inventory [5].items [24].purchased = GetBool ("helmet24");
		m.inventory [5].items [25].purchased = GetBool ("helmet25");
		m.inventory [5].items [26].purchased = GetBool ("helmet26");
		m.inventory [5].items [27].purchased = GetBool ("helmet27");
		m.inventory [5].items [28].purchased = GetBool ("helmet28");
		m.inventory [5].items [29].purchased = GetBool ("helmet29");
		m.inventory [5].items [30].purchased = GetBool ("helmet30");
		m.inventory [5].items [31].purchased = GetBool ("helmet31");
		m.inventory [5].items [32].purchased = GetBool ("helmet32");
		m.inventory [5].items [33].purchased = GetBool ("helmet33");
		m.inventory [5].items [34].purchased = GetBool ("helmet34");
		m.inventory [5].items [35].purchased = GetBool ("helmet35");
		// Last helmet read; any helmet past index 36 would need a key added here and in save.
		m.inventory [5].items [36].purchased = GetBool ("helmet36");
				
		// SCOREBOARD
		
		m.inventory [3].items [0].opponents [0].bestReaction = PlayerPrefs.GetFloat ("track00 opponent00 bestReaction");
		// Scoreboard data is stored per track and per opponent under keys of the form "trackTT
		// opponentOO field", with two-digit indices. Each opponent contributes three float bests
		// (reaction, ET, speed) and four integer counters, so track 00 opponent 00 spans seven
		// keys; with four tracks and seven opponents this section reads 196 keys. Each track item
		// in inventory[3] needs an opponents array of at least seven entries.
		m.inventory [3].items [0].opponents [0].bestET = PlayerPrefs.GetFloat ("track00 opponent00 bestET");
		m.inventory [3].items [0].opponents [0].bestSpeed = PlayerPrefs.GetFloat ("track00 opponent00 bestSpeed");
		m.inventory [3].items [0].opponents [0].wins = PlayerPrefs.GetInt ("track00 opponent00 wins");
		m.inventory [3].items [0].opponents [0].raceCount = PlayerPrefs.GetInt ("track00 opponent00 raceCount");
		m.inventory [3].items [0].opponents [0].finalsParticipated = PlayerPrefs.GetInt ("track00 opponent00 finalsParticipated");
		m.inventory [3].items [0].opponents [0].finalsWon = PlayerPrefs.GetInt ("track00 opponent00 finalsWon");

		// Opponent 01 on track 00; same seven fields, float getters for the bests and int getters
		// for the counters.
		m.inventory [3].items [0].opponents [1].bestReaction = PlayerPrefs.GetFloat ("track00 opponent01 bestReaction");
		m.inventory [3].items [0].opponents [1].bestET = PlayerPrefs.GetFloat ("track00 opponent01 bestET");
		m.inventory [3].items [0].opponents [1].bestSpeed = PlayerPrefs.GetFloat ("track00 opponent01 bestSpeed");
		m.inventory [3].items [0].opponents [1].wins = PlayerPrefs.GetInt ("track00 opponent01 wins");
		m.inventory [3].items [0].opponents [1].raceCount = PlayerPrefs.GetInt ("track00 opponent01 raceCount");
		m.inventory [3].items [0].opponents [1].finalsParticipated = PlayerPrefs.GetInt ("track00 opponent01 finalsParticipated");
		m.inventory [3].items [0].opponents [1].finalsWon = PlayerPrefs.GetInt ("track00 opponent01 finalsWon");

		// Opponent 02 on track 00. The float/int split must match save exactly, because a value
		// written with SetInt is not found by GetFloat under the same key.
		m.inventory [3].items [0].opponents [2].bestReaction = PlayerPrefs.GetFloat ("track00 opponent02 bestReaction");
		m.inventory [3].items [0].opponents [2].bestET = PlayerPrefs.GetFloat ("track00 opponent02 bestET");
		m.inventory [3].items [0].opponents [2].bestSpeed = PlayerPrefs.GetFloat ("track00 opponent02 bestSpeed");
		m.inventory [3].items [0].opponents [2].wins = PlayerPrefs.GetInt ("track00 opponent02 wins");
		m.inventory [3].items [0].opponents [2].raceCount = PlayerPrefs.GetInt ("track00 opponent02 raceCount");
		m.inventory [3].items [0].opponents [2].finalsParticipated = PlayerPrefs.GetInt ("track00 opponent02 finalsParticipated");
		m.inventory [3].items [0].opponents [2].finalsWon = PlayerPrefs.GetInt ("track00 opponent02 finalsWon");

		// Opponent 03 on track 00.
		m.inventory [3].items [0].opponents [3].bestReaction = PlayerPrefs.GetFloat ("track00 opponent03 bestReaction");
		m.inventory [3].items [0].opponents [3].bestET = PlayerPrefs.GetFloat ("track00 opponent03 bestET");
		m.inventory [3].items [0].opponents [3].bestSpeed = PlayerPrefs.GetFloat ("track00 opponent03 bestSpeed");
		m.inventory [3].items [0].opponents [3].wins = PlayerPrefs.GetInt ("track00 opponent03 wins");
		m.inventory [3].items [0].opponents [3].raceCount = PlayerPrefs.GetInt ("track00 opponent03 raceCount");
		m.inventory [3].items [0].opponents [3].finalsParticipated = PlayerPrefs.GetInt ("track00 opponent03 finalsParticipated");
		m.inventory [3].items [0].opponents [3].finalsWon = PlayerPrefs.GetInt ("track00 opponent03 finalsWon");

		// Opponent 04 on track 00.
		m.inventory [3].items [0].opponents [4].bestReaction = PlayerPrefs.GetFloat ("track00 opponent04 bestReaction");
		m.inventory [3].items [0].opponents [4].bestET = PlayerPrefs.GetFloat ("track00 opponent04 bestET");
		m.inventory [3].items [0].opponents [4].bestSpeed = PlayerPrefs.GetFloat ("track00 opponent04 bestSpeed");
		m.inventory [3].items [0].opponents [4].wins = PlayerPrefs.GetInt ("track00 opponent04 wins");
		m.inventory [3].items [0].opponents [4].raceCount = PlayerPrefs.GetInt ("track00 opponent04 raceCount");
		m.inventory [3].items [0].opponents [4].finalsParticipated = PlayerPrefs.GetInt ("track00 opponent04 finalsParticipated");
		m.inventory [3].items [0].opponents [4].finalsWon = PlayerPrefs.GetInt ("track00 opponent04 finalsWon");

		// Opponent 05 on track 00.
		m.inventory [3].items [0].opponents [5].bestReaction = PlayerPrefs.GetFloat ("track00 opponent05 bestReaction");
		m.inventory [3].items [0].opponents [5].bestET = PlayerPrefs.GetFloat ("track00 opponent05 bestET");
		m.inventory [3].items [0].opponents [5].bestSpeed = PlayerPrefs.GetFloat ("track00 opponent05 bestSpeed");
		m.inventory [3].items [0].opponents [5].wins = PlayerPrefs.GetInt ("track00 opponent05 wins");
		m.inventory [3].items [0].opponents [5].raceCount = PlayerPrefs.GetInt ("track00 opponent05 raceCount");
		m.inventory [3].items [0].opponents [5].finalsParticipated = PlayerPrefs.GetInt ("track00 opponent05 finalsParticipated");
		m.inventory [3].items [0].opponents [5].finalsWon = PlayerPrefs.GetInt ("track00 opponent05 finalsWon");

		// Opponent 06, the last of the seven opponents stored for track 00.
		m.inventory [3].items [0].opponents [6].bestReaction = PlayerPrefs.GetFloat ("track00 opponent06 bestReaction");
		m.inventory [3].items [0].opponents [6].bestET = PlayerPrefs.GetFloat ("track00 opponent06 bestET");
		m.inventory [3].items [0].opponents [6].bestSpeed = PlayerPrefs.GetFloat ("track00 opponent06 bestSpeed");
		m.inventory [3].items [0].opponents [6].wins = PlayerPrefs.GetInt ("track00 opponent06 wins");
		m.inventory [3].items [0].opponents [6].raceCount = PlayerPrefs.GetInt ("track00 opponent06 raceCount");
		m.inventory [3].items [0].opponents [6].finalsParticipated = PlayerPrefs.GetInt ("track00 opponent06 finalsParticipated");
		m.inventory [3].items [0].opponents [6].finalsWon = PlayerPrefs.GetInt ("track00 opponent06 finalsWon");
		
		// Track 01 begins; its opponents live on inventory[3].items[1], and the key prefix
		// switches to "track01".
		m.inventory [3].items [1].opponents [0].bestReaction = PlayerPrefs.GetFloat ("track01 opponent00 bestReaction");
		m.inventory [3].items [1].opponents [0].bestET = PlayerPrefs.GetFloat ("track01 opponent00 bestET");
		m.inventory [3].items [1].opponents [0].bestSpeed = PlayerPrefs.GetFloat ("track01 opponent00 bestSpeed");
		m.inventory [3].items [1].opponents [0].wins = PlayerPrefs.GetInt ("track01 opponent00 wins");
		m.inventory [3].items [1].opponents [0].raceCount = PlayerPrefs.GetInt ("track01 opponent00 raceCount");
		m.inventory [3].items [1].opponents [0].finalsParticipated = PlayerPrefs.GetInt ("track01 opponent00 finalsParticipated");
		m.inventory [3].items [1].opponents [0].finalsWon = PlayerPrefs.GetInt ("track01 opponent00 finalsWon");

		// Opponent 01 on track 01.
		m.inventory [3].items [1].opponents [1].bestReaction = PlayerPrefs.GetFloat ("track01 opponent01 bestReaction");
		m.inventory [3].items [1].opponents [1].bestET = PlayerPrefs.GetFloat ("track01 opponent01 bestET");
		m.inventory [3].items [1].opponents [1].bestSpeed = PlayerPrefs.GetFloat ("track01 opponent01 bestSpeed");
		m.inventory [3].items [1].opponents [1].wins = PlayerPrefs.GetInt ("track01 opponent01 wins");
		m.inventory [3].items [1].opponents [1].raceCount = PlayerPrefs.GetInt ("track01 opponent01 raceCount");
		m.inventory [3].items [1].opponents [1].finalsParticipated = PlayerPrefs.GetInt ("track01 opponent01 finalsParticipated");
		m.inventory [3].items [1].opponents [1].finalsWon = PlayerPrefs.GetInt ("track01 opponent01 finalsWon");

		m.inventory [3].items [1].opponents [2].bestReaction = PlayerPrefs.GetFloat ("track01 opponent02 bestReaction");
		m.inventory [3].items [1].opponents [2].bestET = PlayerPrefs.GetFloat ("track01 opponent02 bestET");
		m.inventory [3].items [1].opponents [2].bestSpeed = PlayerPrefs.GetFloat ("track01 opponent02 bestSpeed");
		m.inventory [3].items [1].opponents [2].wins = PlayerPrefs.GetInt ("track01 opponent02 wins");
		m.inventory [3].items [1].opponents [2].raceCount = PlayerPrefs.GetInt ("track01 opponent02 raceCount");
		m.inventory [3].items [1].opponents [2].finalsParticipated = PlayerPrefs.GetInt ("track01 opponent02 finalsParticipated");
		m.inventory [3].items [1].opponents [2].finalsWon = PlayerPrefs.GetInt ("track01 opponent02 finalsWon");

		m.inventory [3].items [1].opponents [3].bestReaction = PlayerPrefs.GetFloat ("track01 opponent03 bestReaction");
		m.inventory [3].items [1].opponents [3].bestET = PlayerPrefs.GetFloat ("track01 opponent03 bestET");
		m.inventory [3].items [1].opponents [3].bestSpeed = PlayerPrefs.GetFloat ("track01 opponent03 bestSpeed");
		m.inventory [3].items [1].opponents [3].wins = PlayerPrefs.GetInt ("track01 opponent03 wins");
		m.inventory [3].items [1].opponents [3].raceCount = PlayerPrefs.GetInt ("track01 opponent03 raceCount");
		m.inventory [3].items [1].opponents [3].finalsParticipated = PlayerPrefs.GetInt ("track01 opponent03 finalsParticipated");
		m.inventory [3].items [1].opponents [3].finalsWon = PlayerPrefs.GetInt ("track01 opponent03 finalsWon");

		// Opponent 04 on track 01, following the same seven-key layout.
		m.inventory [3].items [1].opponents [4].bestReaction = PlayerPrefs.GetFloat ("track01 opponent04 bestReaction");
		m.inventory [3].items [1].opponents [4].bestET = PlayerPrefs.GetFloat ("track01 opponent04 bestET");
		m.inventory [3].items [1].opponents [4].bestSpeed = PlayerPrefs.GetFloat ("track01 opponent04 bestSpeed");
		m.inventory [3].items [1].opponents [4].wins = PlayerPrefs.GetInt ("track01 opponent04 wins");
		m.inventory [3].items [1].opponents [4].raceCount = PlayerPrefs.GetInt ("track01 opponent04 raceCount");
		m.inventory [3].items [1].opponents [4].finalsParticipated = PlayerPrefs.GetInt ("track01 opponent04 finalsParticipated");
		m.inventory [3].items [1].opponents [4].finalsWon = PlayerPrefs.GetInt ("track01 opponent04 finalsWon");

		m.inventory [3].items [1].opponents [5].bestReaction = PlayerPrefs.GetFloat ("track01 opponent05 bestReaction");
		m.inventory [3].items [1].opponents [5].bestET = PlayerPrefs.GetFloat ("track01 opponent05 bestET");
		m.inventory [3].items [1].opponents [5].bestSpeed = PlayerPrefs.GetFloat ("track01 opponent05 bestSpeed");
		m.inventory [3].items [1].opponents [5].wins = PlayerPrefs.GetInt ("track01 opponent05 wins");
		m.inventory [3].items [1].opponents [5].raceCount = PlayerPrefs.GetInt ("track01 opponent05 raceCount");
		m.inventory [3].items [1].opponents [5].finalsParticipated = PlayerPrefs.GetInt ("track01 opponent05 finalsParticipated");
		m.inventory [3].items [1].opponents [5].finalsWon = PlayerPrefs.GetInt ("track01 opponent05 finalsWon");

		// Opponent 06 on track 01 closes this track's block.
		m.inventory [3].items [1].opponents [6].bestReaction = PlayerPrefs.GetFloat ("track01 opponent06 bestReaction");
		m.inventory [3].items [1].opponents [6].bestET = PlayerPrefs.GetFloat ("track01 opponent06 bestET");
		m.inventory [3].items [1].opponents [6].bestSpeed = PlayerPrefs.GetFloat ("track01 opponent06 bestSpeed");
		m.inventory [3].items [1].opponents [6].wins = PlayerPrefs.GetInt ("track01 opponent06 wins");
		m.inventory [3].items [1].opponents [6].raceCount = PlayerPrefs.GetInt ("track01 opponent06 raceCount");
		m.inventory [3].items [1].opponents [6].finalsParticipated = PlayerPrefs.GetInt ("track01 opponent06 finalsParticipated");
		m.inventory [3].items [1].opponents [6].finalsWon = PlayerPrefs.GetInt ("track01 opponent06 finalsWon");
		
		// Track 02, stored on inventory[3].items[2] under the "track02" prefix.
		m.inventory [3].items [2].opponents [0].bestReaction = PlayerPrefs.GetFloat ("track02 opponent00 bestReaction");
		m.inventory [3].items [2].opponents [0].bestET = PlayerPrefs.GetFloat ("track02 opponent00 bestET");
		m.inventory [3].items [2].opponents [0].bestSpeed = PlayerPrefs.GetFloat ("track02 opponent00 bestSpeed");
		m.inventory [3].items [2].opponents [0].wins = PlayerPrefs.GetInt ("track02 opponent00 wins");
		m.inventory [3].items [2].opponents [0].raceCount = PlayerPrefs.GetInt ("track02 opponent00 raceCount");
		m.inventory [3].items [2].opponents [0].finalsParticipated = PlayerPrefs.GetInt ("track02 opponent00 finalsParticipated");
		m.inventory [3].items [2].opponents [0].finalsWon = PlayerPrefs.GetInt ("track02 opponent00 finalsWon");

		m.inventory [3].items [2].opponents [1].bestReaction = PlayerPrefs.GetFloat ("track02 opponent01 bestReaction");
		m.inventory [3].items [2].opponents [1].bestET = PlayerPrefs.GetFloat ("track02 opponent01 bestET");
		m.inventory [3].items [2].opponents [1].bestSpeed = PlayerPrefs.GetFloat ("track02 opponent01 bestSpeed");
		m.inventory [3].items [2].opponents [1].wins = PlayerPrefs.GetInt ("track02 opponent01 wins");
		m.inventory [3].items [2].opponents [1].raceCount = PlayerPrefs.GetInt ("track02 opponent01 raceCount");
		m.inventory [3].items [2].opponents [1].finalsParticipated = PlayerPrefs.GetInt ("track02 opponent01 finalsParticipated");
		m.inventory [3].items [2].opponents [1].finalsWon = PlayerPrefs.GetInt ("track02 opponent01 finalsWon");

		m.inventory [3].items [2].opponents [2].bestReaction = PlayerPrefs.GetFloat ("track02 opponent02 bestReaction");
		m.inventory [3].items [2].opponents [2].bestET = PlayerPrefs.GetFloat ("track02 opponent02 bestET");
		m.inventory [3].items [2].opponents [2].bestSpeed = PlayerPrefs.GetFloat ("track02 opponent02 bestSpeed");
		m.inventory [3].items [2].opponents [2].wins = PlayerPrefs.GetInt ("track02 opponent02 wins");
		m.inventory [3].items [2].opponents [2].raceCount = PlayerPrefs.GetInt ("track02 opponent02 raceCount");
		m.inventory [3].items [2].opponents [2].finalsParticipated = PlayerPrefs.GetInt ("track02 opponent02 finalsParticipated");
		m.inventory [3].items [2].opponents [2].finalsWon = PlayerPrefs.GetInt ("track02 opponent02 finalsWon");

		// Opponent 03 on track 02.
		m.inventory [3].items [2].opponents [3].bestReaction = PlayerPrefs.GetFloat ("track02 opponent03 bestReaction");
		m.inventory [3].items [2].opponents [3].bestET = PlayerPrefs.GetFloat ("track02 opponent03 bestET");
		m.inventory [3].items [2].opponents [3].bestSpeed = PlayerPrefs.GetFloat ("track02 opponent03 bestSpeed");
		m.inventory [3].items [2].opponents [3].wins = PlayerPrefs.GetInt ("track02 opponent03 wins");
		m.inventory [3].items [2].opponents [3].raceCount = PlayerPrefs.GetInt ("track02 opponent03 raceCount");
		m.inventory [3].items [2].opponents [3].finalsParticipated = PlayerPrefs.GetInt ("track02 opponent03 finalsParticipated");
		m.inventory [3].items [2].opponents [3].finalsWon = PlayerPrefs.GetInt ("track02 opponent03 finalsWon");

		m.inventory [3].items [2].opponents [4].bestReaction = PlayerPrefs.GetFloat ("track02 opponent04 bestReaction");
		m.inventory [3].items [2].opponents [4].bestET = PlayerPrefs.GetFloat ("track02 opponent04 bestET");
		m.inventory [3].items [2].opponents [4].bestSpeed = PlayerPrefs.GetFloat ("track02 opponent04 bestSpeed");
		m.inventory [3].items [2].opponents [4].wins = PlayerPrefs.GetInt ("track02 opponent04 wins");
		m.inventory [3].items [2].opponents [4].raceCount = PlayerPrefs.GetInt ("track02 opponent04 raceCount");
		m.inventory [3].items [2].opponents [4].finalsParticipated = PlayerPrefs.GetInt ("track02 opponent04 finalsParticipated");
		m.inventory [3].items [2].opponents [4].finalsWon = PlayerPrefs.GetInt ("track02 opponent04 finalsWon");

		m.inventory [3].items [2].opponents [5].bestReaction = PlayerPrefs.GetFloat ("track02 opponent05 bestReaction");
		m.inventory [3].items [2].opponents [5].bestET = PlayerPrefs.GetFloat ("track02 opponent05 bestET");
		m.inventory [3].items [2].opponents [5].bestSpeed = PlayerPrefs.GetFloat ("track02 opponent05 bestSpeed");
		m.inventory [3].items [2].opponents [5].wins = PlayerPrefs.GetInt ("track02 opponent05 wins");
		m.inventory [3].items [2].opponents [5].raceCount = PlayerPrefs.GetInt ("track02 opponent05 raceCount");
		m.inventory [3].items [2].opponents [5].finalsParticipated = PlayerPrefs.GetInt ("track02 opponent05 finalsParticipated");
		m.inventory [3].items [2].opponents [5].finalsWon = PlayerPrefs.GetInt ("track02 opponent05 finalsWon");

		// Opponent 06 on track 02 closes its block.
		m.inventory [3].items [2].opponents [6].bestReaction = PlayerPrefs.GetFloat ("track02 opponent06 bestReaction");
		m.inventory [3].items [2].opponents [6].bestET = PlayerPrefs.GetFloat ("track02 opponent06 bestET");
		m.inventory [3].items [2].opponents [6].bestSpeed = PlayerPrefs.GetFloat ("track02 opponent06 bestSpeed");
		m.inventory [3].items [2].opponents [6].wins = PlayerPrefs.GetInt ("track02 opponent06 wins");
		m.inventory [3].items [2].opponents [6].raceCount = PlayerPrefs.GetInt ("track02 opponent06 raceCount");
		m.inventory [3].items [2].opponents [6].finalsParticipated = PlayerPrefs.GetInt ("track02 opponent06 finalsParticipated");
		m.inventory [3].items [2].opponents [6].finalsWon = PlayerPrefs.GetInt ("track02 opponent06 finalsWon");
		
		// Track 03, the last track, on inventory[3].items[3]; the opponent index again runs 00 to
		// 06.
		m.inventory [3].items [3].opponents [0].bestReaction = PlayerPrefs.GetFloat ("track03 opponent00 bestReaction");
		m.inventory [3].items [3].opponents [0].bestET = PlayerPrefs.GetFloat ("track03 opponent00 bestET");
		m.inventory [3].items [3].opponents [0].bestSpeed = PlayerPrefs.GetFloat ("track03 opponent00 bestSpeed");
		m.inventory [3].items [3].opponents [0].wins = PlayerPrefs.GetInt ("track03 opponent00 wins");
		m.inventory [3].items [3].opponents [0].raceCount = PlayerPrefs.GetInt ("track03 opponent00 raceCount");
		m.inventory [3].items [3].opponents [0].finalsParticipated = PlayerPrefs.GetInt ("track03 opponent00 finalsParticipated");
		m.inventory [3].items [3].opponents [0].finalsWon = PlayerPrefs.GetInt ("track03 opponent00 finalsWon");

		m.inventory [3].items [3].opponents [1].bestReaction = PlayerPrefs.GetFloat ("track03 opponent01 bestReaction");
		m.inventory [3].items [3].opponents [1].bestET = PlayerPrefs.GetFloat ("track03 opponent01 bestET");
		m.inventory [3].items [3].opponents [1].bestSpeed = PlayerPrefs.GetFloat ("track03 opponent01 bestSpeed");
		m.inventory [3].items [3].opponents [1].wins = PlayerPrefs.GetInt ("track03 opponent01 wins");
		m.inventory [3].items [3].opponents [1].raceCount = PlayerPrefs.GetInt ("track03 opponent01 raceCount");
		m.inventory [3].items [3].opponents [1].finalsParticipated = PlayerPrefs.GetInt ("track03 opponent01 finalsParticipated");
		m.inventory [3].items [3].opponents [1].finalsWon = PlayerPrefs.GetInt ("track03 opponent01 finalsWon");

		m.inventory [3].items [3].opponents [2].bestReaction = PlayerPrefs.GetFloat ("track03 opponent02 bestReaction");
		m.inventory [3].items [3].opponents [2].bestET = PlayerPrefs.GetFloat ("track03 opponent02 bestET");
		m.inventory [3].items [3].opponents [2].bestSpeed = PlayerPrefs.GetFloat ("track03 opponent02 bestSpeed");
		m.inventory [3].items [3].opponents [2].wins = PlayerPrefs.GetInt ("track03 opponent02 wins");
		m.inventory [3].items [3].opponents [2].raceCount = PlayerPrefs.GetInt ("track03 opponent02 raceCount");
		m.inventory [3].items [3].opponents [2].finalsParticipated = PlayerPrefs.GetInt ("track03 opponent02 finalsParticipated");
		m.inventory [3].items [3].opponents [2].finalsWon = PlayerPrefs.GetInt ("track03 opponent02 finalsWon");

		// Opponent 03 on track 03.
		m.inventory [3].items [3].opponents [3].bestReaction = PlayerPrefs.GetFloat ("track03 opponent03 bestReaction");
		m.inventory [3].items [3].opponents [3].bestET = PlayerPrefs.GetFloat ("track03 opponent03 bestET");
		m.inventory [3].items [3].opponents [3].bestSpeed = PlayerPrefs.GetFloat ("track03 opponent03 bestSpeed");
		m.inventory [3].items [3].opponents [3].wins = PlayerPrefs.GetInt ("track03 opponent03 wins");
		m.inventory [3].items [3].opponents [3].raceCount = PlayerPrefs.GetInt ("track03 opponent03 raceCount");
		m.inventory [3].items [3].opponents [3].finalsParticipated = PlayerPrefs.GetInt ("track03 opponent03 finalsParticipated");
		m.inventory [3].items [3].opponents [3].finalsWon = PlayerPrefs.GetInt ("track03 opponent03 finalsWon");

		m.inventory [3].items [3].opponents [4].bestReaction = PlayerPrefs.GetFloat ("track03 opponent04 bestReaction");
		m.inventory [3].items [3].opponents [4].bestET = PlayerPrefs.GetFloat ("track03 opponent04 bestET");
		m.inventory [3].items [3].opponents [4].bestSpeed = PlayerPrefs.GetFloat ("track03 opponent04 bestSpeed");
		m.inventory [3].items [3].opponents [4].wins = PlayerPrefs.GetInt ("track03 opponent04 wins");
		m.inventory [3].items [3].opponents [4].raceCount = PlayerPrefs.GetInt ("track03 opponent04 raceCount");
		m.inventory [3].items [3].opponents [4].finalsParticipated = PlayerPrefs.GetInt ("track03 opponent04 finalsParticipated");
		m.inventory [3].items [3].opponents [4].finalsWon = PlayerPrefs.GetInt ("track03 opponent04 finalsWon");

		m.inventory [3].items [3].opponents [5].bestReaction = PlayerPrefs.GetFloat ("track03 opponent05 bestReaction");
		m.inventory [3].items [3].opponents [5].bestET = PlayerPrefs.GetFloat ("track03 opponent05 bestET");
		m.inventory [3].items [3].opponents [5].bestSpeed = PlayerPrefs.GetFloat ("track03 opponent05 bestSpeed");
		m.inventory [3].items [3].opponents [5].wins = PlayerPrefs.GetInt ("track03 opponent05 wins");
		m.inventory [3].items [3].opponents [5].raceCount = PlayerPrefs.GetInt ("track03 opponent05 raceCount");
		m.inventory [3].items [3].opponents [5].finalsParticipated = PlayerPrefs.GetInt ("track03 opponent05 finalsParticipated");
		m.inventory [3].items [3].opponents [5].finalsWon = PlayerPrefs.GetInt ("track03 opponent05 finalsWon");

		// Final opponent of the final track; a missing key for any of these fields loads 0 or 0f,
		// which is also what a never-raced opponent shows.
		m.inventory [3].items [3].opponents [6].bestReaction = PlayerPrefs.GetFloat ("track03 opponent06 bestReaction");
		m.inventory [3].items [3].opponents [6].bestET = PlayerPrefs.GetFloat ("track03 opponent06 bestET");
		m.inventory [3].items [3].opponents [6].bestSpeed = PlayerPrefs.GetFloat ("track03 opponent06 bestSpeed");
		m.inventory [3].items [3].opponents [6].wins = PlayerPrefs.GetInt ("track03 opponent06 wins");
		m.inventory [3].items [3].opponents [6].raceCount = PlayerPrefs.GetInt ("track03 opponent06 raceCount");
		m.inventory [3].items [3].opponents [6].finalsParticipated = PlayerPrefs.GetInt ("track03 opponent06 finalsParticipated");
		m.inventory [3].items [3].opponents [6].finalsWon = PlayerPrefs.GetInt ("track03 opponent06 finalsWon");

		// The result is true on every path that reaches here; failures surface as exceptions
		// rather than a false return.
		return true;
	}
	
	/// <summary>
	/// Writes the current values from m and UIManager.Instance into storage under the same keys
	/// load reads, through the same API for each key. It writes every key on every call rather than
	/// only changed ones, and it sets the first-run marker unconditionally. The same array sizes
	/// that load requires must hold here, since the indices are hard-coded.
	/// </summary>
	public void save ()
	{
		// EVERYTHING!!!
		SetBool ("blueprinted engine00", m.blueprintingPurchased [0]);
		// Eleven blueprint flags, encoded by SetBool as 1 or 0 so GetBool reads them back
		// unchanged.
		SetBool ("blueprinted engine01", m.blueprintingPurchased [1]);
		SetBool ("blueprinted engine02", m.blueprintingPurchased [2]);
		SetBool ("blueprinted engine03", m.blueprintingPurchased [3]);
		SetBool ("blueprinted engine04", m.blueprintingPurchased [4]);
		SetBool ("blueprinted engine05", m.blueprintingPurchased [5]);
		SetBool ("blueprinted engine06", m.blueprintingPurchased [6]);
		SetBool ("blueprinted engine07", m.blueprintingPurchased [7]);
		SetBool ("blueprinted engine08", m.blueprintingPurchased [8]);
		SetBool ("blueprinted engine09", m.blueprintingPurchased [9]);
		SetBool ("blueprinted engine10", m.blueprintingPurchased [10]);
		
		// Racing series goes through ObscuredPrefs and the screenshot counter through plain
		// PlayerPrefs, matching the getters used in load.
		ObscuredPrefs.SetInt ("player racingSeries", m.player.racingSeries);
		PlayerPrefs.SetInt ("screenshotCount", m.screenshotCount);
		
		// Single-player bests under the "car00" keys that load reads; the key strings must stay
		// identical on both sides.
		PlayerPrefs.SetFloat ("car00 best Reaction Time", m.player.bestRT);
		PlayerPrefs.SetFloat ("car00 best Lap Time", m.player.bestET);
		PlayerPrefs.SetFloat ("car00 best Lap Speed", m.player.bestMPH);
		
		// Multiplayer bests written as floats under keys named after their fields.
		PlayerPrefs.SetFloat ("bestRT_MP", m.player.bestRT_MP);
		PlayerPrefs.SetFloat ("bestET_MP", m.player.bestET_MP);
		PlayerPrefs.SetFloat ("bestMPH_MP", m.player.bestMPH_MP);
		
		// Crash and race totals, single-player and multiplayer.
		PlayerPrefs.SetInt ("car00 crash count", m.crashCount);
		
		PlayerPrefs.SetInt ("car00 race count", m.raceCount);
		PlayerPrefs.SetInt ("raceCount_MP", m.raceCount_MP);
		
		// Finals statistics and the first-offline counters follow, each pair written under keys
		// matching the loads above.
		PlayerPrefs.SetInt ("player finalsParticipated", m.player.finalsParticipated);
		PlayerPrefs.SetInt ("player finalsWon", m.player.finalsWon);

		PlayerPrefs.SetInt ("firstofflineRaceCount", m.firstofflineRaceCount);
		PlayerPrefs.SetInt ("firstofflineRaceCount_MP", m.firstofflineRaceCount_MP);

		PlayerPrefs.SetInt ("firstoffline", m.player.firstoffline);
		PlayerPrefs.SetInt ("firstoffline_MP", m.player.firstoffline_MP);

		// Single-player win total.
		PlayerPrefs.SetInt ("car00 wins", m.player.wins);
		
		// Purchase flag written with ObscuredPrefs.SetBool, the counterpart of the
		// ObscuredPrefs.GetBool call in load.
		ObscuredPrefs.SetBool ("EverythingUnlockedPurchased", m.EverythingUnlockedPurchased);

		// NPC win tally under its space-containing key.
		PlayerPrefs.SetInt ("NPC wins", m.NPC_wins);
		
		// Writes 1 for true and 0 for false; exactly one branch runs for a bool, and both values
		// are ones load recognises.
		if (m.gamecenter_active == true) {
			PlayerPrefs.SetInt ("gamecenter_active", 1);
		}
		if (m.gamecenter_active == false) {
			PlayerPrefs.SetInt ("gamecenter_active", 0);
		}

		// Always 1, so the load after any save sets firstRun to false; nothing in save can restore
		// the first-run state.
		PlayerPrefs.SetInt ("first run", 1);
		
		// Camera mode written as its integer index.
		PlayerPrefs.SetInt ("camera mode", m.camMode);

		// Inverted encoding: true is stored as 0 and false as 1, matching the == 0 test in load.
		if (m.tiltSteering == true) {
			PlayerPrefs.SetInt ("4ANDSIC", 0);
		}
		if (m.tiltSteering == false) {
			PlayerPrefs.SetInt ("4ANDSIC", 1);
		}

		// Sensitivity stored as a float; load falls back to 1f only when this key has never been
		// written.
		PlayerPrefs.SetFloat ("WJDKL7Q", m.SteeringSensitivity);

		// Sound option also uses the inverted mapping, 0 for on and 1 for off.
		if (m.soundOption == true) {
			PlayerPrefs.SetInt ("soundOption", 0);
		}
		if (m.soundOption == false) {
			PlayerPrefs.SetInt ("soundOption", 1);
		}
		
		// Multiplayer win total under the same key string that load reads.
		PlayerPrefs.SetInt ("A3EDF", m.player.wins_MP);
		
		// Upgrade stages written through ObscuredPrefs, as load expects.
		ObscuredPrefs.SetInt ("player engine_stage", m.player.engine_stage);
		ObscuredPrefs.SetInt ("player tire_stage", m.player.tire_stage);
		ObscuredPrefs.SetInt ("player chassis_stage", m.player.chassis_stage);
		
		// Sub-stages for the three upgrade lines, also through ObscuredPrefs.
		ObscuredPrefs.SetInt ("player engine5_substage", m.player.engine5_substage);
		ObscuredPrefs.SetInt ("player tire5_substage", m.player.tire5_substage);
		ObscuredPrefs.SetInt ("player chassis5_substage", m.player.chassis5_substage);
		
		// Equipped livery and helmet indices; written in the opposite order from the reads in
		// load, which has no effect because each key is independent.
		ObscuredPrefs.SetInt ("player livery", m.player.livery);
		ObscuredPrefs.SetInt ("player helmet", m.player.helmetID);
		
		// Lane written as held. A value of 0 would come back as 2 after load's fallback.
		PlayerPrefs.SetInt ("player lane", m.player.lane);
		
		// Credits through ObscuredPrefs; the player and fallback names follow as plain strings.
		ObscuredPrefs.SetInt ("credits", m.credits);
		PlayerPrefs.SetString ("playername", m.player.playername);
        PlayerPrefs.SetString("fallbackPlayername", m.fallbackPlayername);
		
		// Opponent count written as an integer.
		PlayerPrefs.SetInt ("OpponentNum", m.OpponentNum);
		
		// Per-track levels for tracks 00 to 03.
		PlayerPrefs.SetInt ("track00 level", m.level [0]);
		PlayerPrefs.SetInt ("track01 level", m.level [1]);
		PlayerPrefs.SetInt ("track02 level", m.level [2]);
		PlayerPrefs.SetInt ("track03 level", m.level [3]);
		
		// Per-track rounds; load bumps a stored 0 to 1, so a round of 0 never survives a
		// save-and-load cycle.
		PlayerPrefs.SetInt ("track00 round", m.round [0]);
		PlayerPrefs.SetInt ("track01 round", m.round [1]);
		PlayerPrefs.SetInt ("track02 round", m.round [2]);
		PlayerPrefs.SetInt ("track03 round", m.round [3]);

		// Unlimited-credits flag and the two UIManager hint flags, all through SetBool.
		SetBool ("unlimitedCredits", m.unlimitedCredits);
        SetBool("shownUpgradesHint", UIManager.Instance.shownUpgradesHint);
        SetBool("shownTrackHint", UIManager.Instance.shownTrackHint);

		// Engine purchases start at item 01; item 0 is not written because load marks it purchased
		// without reading a key. The same applies to the chassis, tire and track categories below.
		SetBool ("inventory_engine01", m.inventory [0].items [1].purchased);
		SetBool ("inventory_engine02", m.inventory [0].items [2].purchased);
		SetBool ("inventory_engine03", m.inventory [0].items [3].purchased);
		SetBool ("inventory_engine04", m.inventory [0].items [4].purchased);
		SetBool ("inventory_engine05", m.inventory [0].items [5].purchased);
		SetBool ("inventory_engine06", m.inventory [0].items [6].purchased);
		SetBool ("inventory_engine07", m.inventory [0].items [7].purchased);
		SetBool ("inventory_engine08", m.inventory [0].items [8].purchased);
		SetBool ("inventory_engine09", m.inventory [0].items [9].purchased);
		SetBool ("inventory_engine10", m.inventory [0].items [10].purchased);
		
		// Chassis purchases for items 1 to 10.
		SetBool ("inventory_chassis01", m.inventory [1].items [1].purchased);
		SetBool ("inventory_chassis02", m.inventory [1].items [2].purchased);
		SetBool ("inventory_chassis03", m.inventory [1].items [3].purchased);
		SetBool ("inventory_chassis04", m.inventory [1].items [4].purchased);
		SetBool ("inventory_chassis05", m.inventory [1].items [5].purchased);
		SetBool ("inventory_chassis06", m.inventory [1].items [6].purchased);
		SetBool ("inventory_chassis07", m.inventory [1].items [7].purchased);
		SetBool ("inventory_chassis08", m.inventory [1].items [8].purchased);
		SetBool ("inventory_chassis09", m.inventory [1].items [9].purchased);
		SetBool ("inventory_chassis10", m.inventory [1].items [10].purchased);
		
		// Tire purchases for items 1 to 10.
		SetBool ("inventory_tire01", m.inventory [2].items [1].purchased);
		SetBool ("inventory_tire02", m.inventory [2].items [2].purchased);
		SetBool ("inventory_tire03", m.inventory [2].items [3].purchased);
		SetBool ("inventory_tire04", m.inventory [2].items [4].purchased);
		SetBool ("inventory_tire05", m.inventory [2].items [5].purchased);
		SetBool ("inventory_tire06", m.inventory [2].items [6].purchased);
		SetBool ("inventory_tire07", m.inventory [2].items [7].purchased);
		SetBool ("inventory_tire08", m.inventory [2].items [8].purchased);
		SetBool ("inventory_tire09", m.inventory [2].items [9].purchased);
		SetBool ("inventory_tire10", m.inventory [2].items [10].purchased);
		
		// Track purchases for items 1 to 3 under the bare "trackNN" keys.
		SetBool ("track01", m.inventory [3].items [1].purchased);
		SetBool ("track02", m.inventory [3].items [2].purchased);
		SetBool ("track03", m.inventory [3].items [3].purchased);
		
		// Livery purchases start at item 00, because load reads item 0 from storage for this
		// category.
		SetBool ("livery00", m.inventory [4].items [0].purchased);
		SetBool ("livery01", m.inventory [4].items [1].purchased);
		SetBool ("livery02", m.inventory [4].items [2].purchased);
		SetBool ("livery03", m.inventory [4].items [3].purchased);
		SetBool ("livery04", m.inventory [4].items [4].purchased);
		SetBool ("livery05", m.inventory [4].items [5].purchased);
		SetBool ("livery06", m.inventory [4].items [6].purchased);
		SetBool ("livery07", m.inventory [4].items [7].purchased);
		SetBool ("livery08", m.inventory [4].items [8].purchased);
		SetBool ("livery09", m.inventory [4].items [9].purchased);
		
		// Items 10 to 19 of the livery category.
		SetBool ("livery10", m.inventory [4].items [10].purchased);
		SetBool ("livery11", m.inventory [4].items [11].purchased);
		SetBool ("livery12", m.inventory [4].items [12].purchased);
		SetBool ("livery13", m.inventory [4].items [13].purchased);
		SetBool ("livery14", m.inventory [4].items [14].purchased);
		SetBool ("livery15", m.inventory [4].items [15].purchased);
		SetBool ("livery16", m.inventory [4].items [16].purchased);
		SetBool ("livery17", m.inventory [4].items [17].purchased);
		SetBool ("livery18", m.inventory [4].items [18].purchased);
		SetBool ("livery19", m.inventory [4].items [19].purchased);
		
		// Items 20 to 29 of the livery category.
		SetBool ("livery20", m.inventory [4].items [20].purchased);
		SetBool ("livery21", m.inventory [4].items [21].purchased);
		SetBool ("livery22", m.inventory [4].items [22].purchased);
		SetBool ("livery23", m.inventory [4].items [23].purchased);
		SetBool ("livery24", m.inventory [4].items [24].purchased);
		SetBool ("livery25", m.inventory [4].items [25].purchased);
		SetBool ("livery26", m.inventory [4].items [26].purchased);
		SetBool ("livery27", m.inventory [4].items [27].purchased);
		SetBool ("livery28", m.inventory [4].items [28].purchased);
		SetBool ("livery29", m.inventory [4].items [29].purchased);
		
		SetBool ("livery30", m.inventory [4].items [30].purchased);
		// Item 31 is written like its neighbours, although load sets that item directly and does
		// not read this key.
		SetBool ("livery31", m.inventory [4].items [31].purchased);
		SetBool ("livery32", m.inventory [4].items [32].purchased);
		SetBool ("livery33", m.inventory [4].items [33].purchased);
		SetBool ("livery34", m.inventory [4].items [34].purchased);
		SetBool ("livery35", m.inventory [4].items [35].purchased);
		SetBool ("livery36", m.inventory [4].items [36].purchased);
		SetBool ("livery37", m.inventory [4].items [37].purchased);
		SetBool ("livery38", m.inventory [4].items [38].purchased);
		SetBool ("livery39", m.inventory [4].items [39].purchased);
		
		// The sequence skips from livery40 to livery42: no key is written for item 41, which load
		// marks purchased without reading storage.
		SetBool ("livery40", m.inventory [4].items [40].purchased);
		SetBool ("livery42", m.inventory [4].items [42].purchased);
		SetBool ("livery43", m.inventory [4].items [43].purchased);
		SetBool ("livery44", m.inventory [4].items [44].purchased);

		// Helmet 00 is written even though load sets helmet item 0 directly; helmets 01 to 36
		// round-trip through their keys.
		SetBool ("helmet00", m.inventory [5].items [0].purchased);
		SetBool ("helmet01", m.inventory [5].items [1].purchased);
		SetBool ("helmet02", m.inventory [5].items [2].purchased);
		SetBool ("helmet03", m.inventory [5].items [3].purchased);
		SetBool ("helmet04", m.inventory [5].items [4].purchased);
		SetBool ("helmet05", m.inventory [5].items [5].purchased);
		SetBool ("helmet06", m.inventory [5].items [6].purchased);
		SetBool ("helmet07", m.inventory [5].items [7].purchased);
		SetBool ("helmet08", m.inventory [5].items [8].purchased);
		SetBool ("helmet09", m.inventory [5].items [9].purchased);
		SetBool ("helmet10", m.inventory [5].items [10].purchased);
		SetBool ("helmet11", m.inventory [5].items [11].purchased);
		SetBool ("helmet12", m.inventory [5].items [12].purchased);
		SetBool ("helmet13", m.inventory [5].items [13].purchased);
		SetBool ("helmet14", m.inventory [5].items [14].purchased);
		SetBool ("helmet15", m.inventory [5].items [15].purchased);
		SetBool ("helmet16", m.inventory [5].items [16].purchased);
		SetBool ("helmet17", m.inventory [5].items [17].purchased);
		SetBool ("helmet18", m.inventory [5].items [18].purchased);
		SetBool ("helmet19", m.inventory [5].items [19].purchased);
		SetBool ("helmet20", m.inventory [5].items [20].purchased);
		SetBool ("helmet21", m.inventory [5].items [21].purchased);
		SetBool ("helmet22", m.inventory [5].items [22].purchased);
		SetBool ("helmet23", m.inventory [5].items [23].purchased);
		SetBool ("helmet24", m.inventory [5].items [24].purchased);
		SetBool ("helmet25", m.inventory [5].items [25].purchased);
		SetBool ("helmet26", m.inventory [5].items [26].purchased);
		SetBool ("helmet27", m.inventory [5].items [27].purchased);
		SetBool ("helmet28", m.inventory [5].items [28].purchased);
		SetBool ("helmet29", m.inventory [5].items [29].purchased);
		SetBool ("helmet30", m.inventory [5].items [30].purchased);
		SetBool ("helmet31", m.inventory [5].items [31].purchased);
		SetBool ("helmet32", m.inventory [5].items [32].purchased);
		SetBool ("helmet33", m.inventory [5].items [33].purchased);
		SetBool ("helmet34", m.inventory [5].items [34].purchased);
		SetBool ("helmet35", m.inventory [5].items [35].purchased);
		// Highest helmet index written, matching the last helmet read in load.
		SetBool ("helmet36", m.inventory [5].items [36].purchased);
				
		// SCOREBOARD

		PlayerPrefs.SetFloat ("track00 opponent00 bestReaction", m.inventory [3].items [0].opponents [0].bestReaction);
		// Scoreboard writes mirror the load section: seven keys per opponent, seven opponents per
		// track, four tracks, 196 keys in total. Bests go through SetFloat and counters through
		// SetInt, which must match the getter type used for the same key in load.
		PlayerPrefs.SetFloat ("track00 opponent00 bestET", m.inventory [3].items [0].opponents [0].bestET);
		PlayerPrefs.SetFloat ("track00 opponent00 bestSpeed", m.inventory [3].items [0].opponents [0].bestSpeed);
		PlayerPrefs.SetInt ("track00 opponent00 wins", m.inventory [3].items [0].opponents [0].wins);
		PlayerPrefs.SetInt ("track00 opponent00 raceCount", m.inventory [3].items [0].opponents [0].raceCount);
		PlayerPrefs.SetInt ("track00 opponent00 finalsParticipated", m.inventory [3].items [0].opponents [0].finalsParticipated);
		PlayerPrefs.SetInt ("track00 opponent00 finalsWon", m.inventory [3].items [0].opponents [0].finalsWon);

		// Opponent 01 on track 00.
		PlayerPrefs.SetFloat ("track00 opponent01 bestReaction", m.inventory [3].items [0].opponents [1].bestReaction);
		PlayerPrefs.SetFloat ("track00 opponent01 bestET", m.inventory [3].items [0].opponents [1].bestET);
		PlayerPrefs.SetFloat ("track00 opponent01 bestSpeed", m.inventory [3].items [0].opponents [1].bestSpeed);
		PlayerPrefs.SetInt ("track00 opponent01 wins", m.inventory [3].items [0].opponents [1].wins);
		PlayerPrefs.SetInt ("track00 opponent01 raceCount", m.inventory [3].items [0].opponents [1].raceCount);
		PlayerPrefs.SetInt ("track00 opponent01 finalsParticipated", m.inventory [3].items [0].opponents [1].finalsParticipated);
		PlayerPrefs.SetInt ("track00 opponent01 finalsWon", m.inventory [3].items [0].opponents [1].finalsWon);

		PlayerPrefs.SetFloat ("track00 opponent02 bestReaction", m.inventory [3].items [0].opponents [2].bestReaction);
		PlayerPrefs.SetFloat ("track00 opponent02 bestET", m.inventory [3].items [0].opponents [2].bestET);
		PlayerPrefs.SetFloat ("track00 opponent02 bestSpeed", m.inventory [3].items [0].opponents [2].bestSpeed);
		PlayerPrefs.SetInt ("track00 opponent02 wins", m.inventory [3].items [0].opponents [2].wins);
		PlayerPrefs.SetInt ("track00 opponent02 raceCount", m.inventory [3].items [0].opponents [2].raceCount);
		PlayerPrefs.SetInt ("track00 opponent02 finalsParticipated", m.inventory [3].items [0].opponents [2].finalsParticipated);
		PlayerPrefs.SetInt ("track00 opponent02 finalsWon", m.inventory [3].items [0].opponents [2].finalsWon);

		PlayerPrefs.SetFloat ("track00 opponent03 bestReaction", m.inventory [3].items [0].opponents [3].bestReaction);
		PlayerPrefs.SetFloat ("track00 opponent03 bestET", m.inventory [3].items [0].opponents [3].bestET);
		PlayerPrefs.SetFloat ("track00 opponent03 bestSpeed", m.inventory [3].items [0].opponents [3].bestSpeed);
		PlayerPrefs.SetInt ("track00 opponent03 wins", m.inventory [3].items [0].opponents [3].wins);
		PlayerPrefs.SetInt ("track00 opponent03 raceCount", m.inventory [3].items [0].opponents [3].raceCount);
		PlayerPrefs.SetInt ("track00 opponent03 finalsParticipated", m.inventory [3].items [0].opponents [3].finalsParticipated);
		PlayerPrefs.SetInt ("track00 opponent03 finalsWon", m.inventory [3].items [0].opponents [3].finalsWon);

		// Opponent 04 on track 00.
		PlayerPrefs.SetFloat ("track00 opponent04 bestReaction", m.inventory [3].items [0].opponents [4].bestReaction);
		PlayerPrefs.SetFloat ("track00 opponent04 bestET", m.inventory [3].items [0].opponents [4].bestET);
		PlayerPrefs.SetFloat ("track00 opponent04 bestSpeed", m.inventory [3].items [0].opponents [4].bestSpeed);
		PlayerPrefs.SetInt ("track00 opponent04 wins", m.inventory [3].items [0].opponents [4].wins);
		PlayerPrefs.SetInt ("track00 opponent04 raceCount", m.inventory [3].items [0].opponents [4].raceCount);
		PlayerPrefs.SetInt ("track00 opponent04 finalsParticipated", m.inventory [3].items [0].opponents [4].finalsParticipated);
		PlayerPrefs.SetInt ("track00 opponent04 finalsWon", m.inventory [3].items [0].opponents [4].finalsWon);

		PlayerPrefs.SetFloat ("track00 opponent05 bestReaction", m.inventory [3].items [0].opponents [5].bestReaction);
		PlayerPrefs.SetFloat ("track00 opponent05 bestET", m.inventory [3].items [0].opponents [5].bestET);
		PlayerPrefs.SetFloat ("track00 opponent05 bestSpeed", m.inventory [3].items [0].opponents [5].bestSpeed);
		PlayerPrefs.SetInt ("track00 opponent05 wins", m.inventory [3].items [0].opponents [5].wins);
		PlayerPrefs.SetInt ("track00 opponent05 raceCount", m.inventory [3].items [0].opponents [5].raceCount);
		PlayerPrefs.SetInt ("track00 opponent05 finalsParticipated", m.inventory [3].items [0].opponents [5].finalsParticipated);
		PlayerPrefs.SetInt ("track00 opponent05 finalsWon", m.inventory [3].items [0].opponents [5].finalsWon);

		// Opponent 06 closes track 00.
		PlayerPrefs.SetFloat ("track00 opponent06 bestReaction", m.inventory [3].items [0].opponents [6].bestReaction);
		PlayerPrefs.SetFloat ("track00 opponent06 bestET", m.inventory [3].items [0].opponents [6].bestET);
		PlayerPrefs.SetFloat ("track00 opponent06 bestSpeed", m.inventory [3].items [0].opponents [6].bestSpeed);
		PlayerPrefs.SetInt ("track00 opponent06 wins", m.inventory [3].items [0].opponents [6].wins);
		PlayerPrefs.SetInt ("track00 opponent06 raceCount", m.inventory [3].items [0].opponents [6].raceCount);
		PlayerPrefs.SetInt ("track00 opponent06 finalsParticipated", m.inventory [3].items [0].opponents [6].finalsParticipated);
		PlayerPrefs.SetInt ("track00 opponent06 finalsWon", m.inventory [3].items [0].opponents [6].finalsWon);
		
		// Track 01's opponents, taken from inventory[3].items[1] and written under the "track01"
		// prefix.
		PlayerPrefs.SetFloat ("track01 opponent00 bestReaction", m.inventory [3].items [1].opponents [0].bestReaction);
		PlayerPrefs.SetFloat ("track01 opponent00 bestET", m.inventory [3].items [1].opponents [0].bestET);
		PlayerPrefs.SetFloat ("track01 opponent00 bestSpeed", m.inventory [3].items [1].opponents [0].bestSpeed);
		PlayerPrefs.SetInt ("track01 opponent00 wins", m.inventory [3].items [1].opponents [0].wins);
		PlayerPrefs.SetInt ("track01 opponent00 raceCount", m.inventory [3].items [1].opponents [0].raceCount);
		PlayerPrefs.SetInt ("track01 opponent00 finalsParticipated", m.inventory [3].items [1].opponents [0].finalsParticipated);
		PlayerPrefs.SetInt ("track01 opponent00 finalsWon", m.inventory [3].items [1].opponents [0].finalsWon);

		PlayerPrefs.SetFloat ("track01 opponent01 bestReaction", m.inventory [3].items [1].opponents [1].bestReaction);
		PlayerPrefs.SetFloat ("track01 opponent01 bestET", m.inventory [3].items [1].opponents [1].bestET);
		PlayerPrefs.SetFloat ("track01 opponent01 bestSpeed", m.inventory [3].items [1].opponents [1].bestSpeed);
		PlayerPrefs.SetInt ("track01 opponent01 wins", m.inventory [3].items [1].opponents [1].wins);
		PlayerPrefs.SetInt ("track01 opponent01 raceCount", m.inventory [3].items [1].opponents [1].raceCount);
		PlayerPrefs.SetInt ("track01 opponent01 finalsParticipated", m.inventory [3].items [1].opponents [1].finalsParticipated);
		PlayerPrefs.SetInt ("track01 opponent01 finalsWon", m.inventory [3].items [1].opponents [1].finalsWon);

		PlayerPrefs.SetFloat ("track01 opponent02 bestReaction", m.inventory [3].items [1].opponents [2].bestReaction);
		PlayerPrefs.SetFloat ("track01 opponent02 bestET", m.inventory [3].items [1].opponents [2].bestET);
		PlayerPrefs.SetFloat ("track01 opponent02 bestSpeed", m.inventory [3].items [1].opponents [2].bestSpeed);
		PlayerPrefs.SetInt ("track01 opponent02 wins", m.inventory [3].items [1].opponents [2].wins);
		PlayerPrefs.SetInt ("track01 opponent02 raceCount", m.inventory [3].items [1].opponents [2].raceCount);
		PlayerPrefs.SetInt ("track01 opponent02 finalsParticipated", m.inventory [3].items [1].opponents [2].finalsParticipated);
		PlayerPrefs.SetInt ("track01 opponent02 finalsWon", m.inventory [3].items [1].opponents [2].finalsWon);

		// Opponent 03 on track 01.
		PlayerPrefs.SetFloat ("track01 opponent03 bestReaction", m.inventory [3].items [1].opponents [3].bestReaction);
		PlayerPrefs.SetFloat ("track01 opponent03 bestET", m.inventory [3].items [1].opponents [3].bestET);
		PlayerPrefs.SetFloat ("track01 opponent03 bestSpeed", m.inventory [3].items [1].opponents [3].bestSpeed);
		PlayerPrefs.SetInt ("track01 opponent03 wins", m.inventory [3].items [1].opponents [3].wins);
		PlayerPrefs.SetInt ("track01 opponent03 raceCount", m.inventory [3].items [1].opponents [3].raceCount);
		PlayerPrefs.SetInt ("track01 opponent03 finalsParticipated", m.inventory [3].items [1].opponents [3].finalsParticipated);
		PlayerPrefs.SetInt ("track01 opponent03 finalsWon", m.inventory [3].items [1].opponents [3].finalsWon);

		PlayerPrefs.SetFloat ("track01 opponent04 bestReaction", m.inventory [3].items [1].opponents [4].bestReaction);
		PlayerPrefs.SetFloat ("track01 opponent04 bestET", m.inventory [3].items [1].opponents [4].bestET);
		PlayerPrefs.SetFloat ("track01 opponent04 bestSpeed", m.inventory [3].items [1].opponents [4].bestSpeed);
		PlayerPrefs.SetInt ("track01 opponent04 wins", m.inventory [3].items [1].opponents [4].wins);
		PlayerPrefs.SetInt ("track01 opponent04 raceCount", m.inventory [3].items [1].opponents [4].raceCount);
		PlayerPrefs.SetInt ("track01 opponent04 finalsParticipated", m.inventory [3].items [1].opponents [4].finalsParticipated);
		PlayerPrefs.SetInt ("track01 opponent04 finalsWon", m.inventory [3].items [1].opponents [4].finalsWon);

		PlayerPrefs.SetFloat ("track01 opponent05 bestReaction", m.inventory [3].items [1].opponents [5].bestReaction);
		PlayerPrefs.SetFloat ("track01 opponent05 bestET", m.inventory [3].items [1].opponents [5].bestET);
		PlayerPrefs.SetFloat ("track01 opponent05 bestSpeed", m.inventory [3].items [1].opponents [5].bestSpeed);
		PlayerPrefs.SetInt ("track01 opponent05 wins", m.inventory [3].items [1].opponents [5].wins);
		PlayerPrefs.SetInt ("track01 opponent05 raceCount", m.inventory [3].items [1].opponents [5].raceCount);
		PlayerPrefs.SetInt ("track01 opponent05 finalsParticipated", m.inventory [3].items [1].opponents [5].finalsParticipated);
		PlayerPrefs.SetInt ("track01 opponent05 finalsWon", m.inventory [3].items [1].opponents [5].finalsWon);

		// Opponent 06 closes track 01.
		PlayerPrefs.SetFloat ("track01 opponent06 bestReaction", m.inventory [3].items [1].opponents [6].bestReaction);
		PlayerPrefs.SetFloat ("track01 opponent06 bestET", m.inventory [3].items [1].opponents [6].bestET);
		PlayerPrefs.SetFloat ("track01 opponent06 bestSpeed", m.inventory [3].items [1].opponents [6].bestSpeed);
		PlayerPrefs.SetInt ("track01 opponent06 wins", m.inventory [3].items [1].opponents [6].wins);
		PlayerPrefs.SetInt ("track01 opponent06 raceCount", m.inventory [3].items [1].opponents [6].raceCount);
		PlayerPrefs.SetInt ("track01 opponent06 finalsParticipated", m.inventory [3].items [1].opponents [6].finalsParticipated);
		PlayerPrefs.SetInt ("track01 opponent06 finalsWon", m.inventory [3].items [1].opponents [6].finalsWon);
		
		
		// Track 02's opponents, from inventory[3].items[2].
		PlayerPrefs.SetFloat ("track02 opponent00 bestReaction", m.inventory [3].items [2].opponents [0].bestReaction);
		PlayerPrefs.SetFloat ("track02 opponent00 bestET", m.inventory [3].items [2].opponents [0].bestET);
		PlayerPrefs.SetFloat ("track02 opponent00 bestSpeed", m.inventory [3].items [2].opponents [0].bestSpeed);
		PlayerPrefs.SetInt ("track02 opponent00 wins", m.inventory [3].items [2].opponents [0].wins);
		PlayerPrefs.SetInt ("track02 opponent00 raceCount", m.inventory [3].items [2].opponents [0].raceCount);
		PlayerPrefs.SetInt ("track02 opponent00 finalsParticipated", m.inventory [3].items [2].opponents [0].finalsParticipated);
		PlayerPrefs.SetInt ("track02 opponent00 finalsWon", m.inventory [3].items [2].opponents [0].finalsWon);

		PlayerPrefs.SetFloat ("track02 opponent01 bestReaction", m.inventory [3].items [2].opponents [1].bestReaction);
		PlayerPrefs.SetFloat ("track02 opponent01 bestET", m.inventory [3].items [2].opponents [1].bestET);
		PlayerPrefs.SetFloat ("track02 opponent01 bestSpeed", m.inventory [3].items [2].opponents [1].bestSpeed);
		PlayerPrefs.SetInt ("track02 opponent01 wins", m.inventory [3].items [2].opponents [1].wins);
		PlayerPrefs.SetInt ("track02 opponent01 raceCount", m.inventory [3].items [2].opponents [1].raceCount);
		PlayerPrefs.SetInt ("track02 opponent01 finalsParticipated", m.inventory [3].items [2].opponents [1].finalsParticipated);
		PlayerPrefs.SetInt ("track02 opponent01 finalsWon", m.inventory [3].items [2].opponents [1].finalsWon);

		PlayerPrefs.SetFloat ("track02 opponent02 bestReaction", m.inventory [3].items [2].opponents [2].bestReaction);
		PlayerPrefs.SetFloat ("track02 opponent02 bestET", m.inventory [3].items [2].opponents [2].bestET);
		PlayerPrefs.SetFloat ("track02 opponent02 bestSpeed", m.inventory [3].items [2].opponents [2].bestSpeed);
		PlayerPrefs.SetInt ("track02 opponent02 wins", m.inventory [3].items [2].opponents [2].wins);
		PlayerPrefs.SetInt ("track02 opponent02 raceCount", m.inventory [3].items [2].opponents [2].raceCount);
		PlayerPrefs.SetInt ("track02 opponent02 finalsParticipated", m.inventory [3].items [2].opponents [2].finalsParticipated);
		PlayerPrefs.SetInt ("track02 opponent02 finalsWon", m.inventory [3].items [2].opponents [2].finalsWon);

		// Opponent 03 on track 02.
		PlayerPrefs.SetFloat ("track02 opponent03 bestReaction", m.inventory [3].items [2].opponents [3].bestReaction);
		PlayerPrefs.SetFloat ("track02 opponent03 bestET", m.inventory [3].items [2].opponents [3].bestET);
		PlayerPrefs.SetFloat ("track02 opponent03 bestSpeed", m.inventory [3].items [2].opponents [3].bestSpeed);
		PlayerPrefs.SetInt ("track02 opponent03 wins", m.inventory [3].items [2].opponents [3].wins);
		PlayerPrefs.SetInt ("track02 opponent03 raceCount", m.inventory [3].items [2].opponents [3].raceCount);
		PlayerPrefs.SetInt ("track02 opponent03 finalsParticipated", m.inventory [3].items [2].opponents [3].finalsParticipated);
		PlayerPrefs.SetInt ("track02 opponent03 finalsWon", m.inventory [3].items [2].opponents [3].finalsWon);

		PlayerPrefs.SetFloat ("track02 opponent04 bestReaction", m.inventory [3].items [2].opponents [4].bestReaction);
		PlayerPrefs.SetFloat ("track02 opponent04 bestET", m.inventory [3].items [2].opponents [4].bestET);
		PlayerPrefs.SetFloat ("track02 opponent04 bestSpeed", m.inventory [3].items [2].opponents [4].bestSpeed);
		PlayerPrefs.SetInt ("track02 opponent04 wins", m.inventory [3].items [2].opponents [4].wins);
		PlayerPrefs.SetInt ("track02 opponent04 raceCount", m.inventory [3].items [2].opponents [4].raceCount);
		PlayerPrefs.SetInt ("track02 opponent04 finalsParticipated", m.inventory [3].items [2].opponents [4].finalsParticipated);
		PlayerPrefs.SetInt ("track02 opponent04 finalsWon", m.inventory [3].items [2].opponents [4].finalsWon);

		PlayerPrefs.SetFloat ("track02 opponent05 bestReaction", m.inventory [3].items [2].opponents [5].bestReaction);
		PlayerPrefs.SetFloat ("track02 opponent05 bestET", m.inventory [3].items [2].opponents [5].bestET);
		PlayerPrefs.SetFloat ("track02 opponent05 bestSpeed", m.inventory [3].items [2].opponents [5].bestSpeed);
		PlayerPrefs.SetInt ("track02 opponent05 wins", m.inventory [3].items [2].opponents [5].wins);
		PlayerPrefs.SetInt ("track02 opponent05 raceCount", m.inventory [3].items [2].opponents [5].raceCount);
		PlayerPrefs.SetInt ("track02 opponent05 finalsParticipated", m.inventory [3].items [2].opponents [5].finalsParticipated);
		PlayerPrefs.SetInt ("track02 opponent05 finalsWon", m.inventory [3].items [2].opponents [5].finalsWon);

		// Opponent 06 closes track 02.
		PlayerPrefs.SetFloat ("track02 opponent06 bestReaction", m.inventory [3].items [2].opponents [6].bestReaction);
		PlayerPrefs.SetFloat ("track02 opponent06 bestET", m.inventory [3].items [2].opponents [6].bestET);
		PlayerPrefs.SetFloat ("track02 opponent06 bestSpeed", m.inventory [3].items [2].opponents [6].bestSpeed);
		PlayerPrefs.SetInt ("track02 opponent06 wins", m.inventory [3].items [2].opponents [6].wins);
		PlayerPrefs.SetInt ("track02 opponent06 raceCount", m.inventory [3].items [2].opponents [6].raceCount);
		PlayerPrefs.SetInt ("track02 opponent06 finalsParticipated", m.inventory [3].items [2].opponents [6].finalsParticipated);
		PlayerPrefs.SetInt ("track02 opponent06 finalsWon", m.inventory [3].items [2].opponents [6].finalsWon);
		
		// Track 03's opponents, from inventory[3].items[3], the last track stored.
		PlayerPrefs.SetFloat ("track03 opponent00 bestReaction", m.inventory [3].items [3].opponents [0].bestReaction);
		PlayerPrefs.SetFloat ("track03 opponent00 bestET", m.inventory [3].items [3].opponents [0].bestET);
		PlayerPrefs.SetFloat ("track03 opponent00 bestSpeed", m.inventory [3].items [3].opponents [0].bestSpeed);
		PlayerPrefs.SetInt ("track03 opponent00 wins", m.inventory [3].items [3].opponents [0].wins);
		PlayerPrefs.SetInt ("track03 opponent00 raceCount", m.inventory [3].items [3].opponents [0].raceCount);
		PlayerPrefs.SetInt ("track03 opponent00 finalsParticipated", m.inventory [3].items [3].opponents [0].finalsParticipated);
		PlayerPrefs.SetInt ("track03 opponent00 finalsWon", m.inventory [3].items [3].opponents [0].finalsWon);

		PlayerPrefs.SetFloat ("track03 opponent01 bestReaction", m.inventory [3].items [3].opponents [1].bestReaction);
		PlayerPrefs.SetFloat ("track03 opponent01 bestET", m.inventory [3].items [3].opponents [1].bestET);
		PlayerPrefs.SetFloat ("track03 opponent01 bestSpeed", m.inventory [3].items [3].opponents [1].bestSpeed);
		PlayerPrefs.SetInt ("track03 opponent01 wins", m.inventory [3].items [3].opponents [1].wins);
		PlayerPrefs.SetInt ("track03 opponent01 raceCount", m.inventory [3].items [3].opponents [1].raceCount);
		PlayerPrefs.SetInt ("track03 opponent01 finalsParticipated", m.inventory [3].items [3].opponents [1].finalsParticipated);
		PlayerPrefs.SetInt ("track03 opponent01 finalsWon", m.inventory [3].items [3].opponents [1].finalsWon);

		PlayerPrefs.SetFloat ("track03 opponent02 bestReaction", m.inventory [3].items [3].opponents [2].bestReaction);
		PlayerPrefs.SetFloat ("track03 opponent02 bestET", m.inventory [3].items [3].opponents [2].bestET);
		PlayerPrefs.SetFloat ("track03 opponent02 bestSpeed", m.inventory [3].items [3].opponents [2].bestSpeed);
		PlayerPrefs.SetInt ("track03 opponent02 wins", m.inventory [3].items [3].opponents [2].wins);
		PlayerPrefs.SetInt ("track03 opponent02 raceCount", m.inventory [3].items [3].opponents [2].raceCount);
		PlayerPrefs.SetInt ("track03 opponent02 finalsParticipated", m.inventory [3].items [3].opponents [2].finalsParticipated);
		PlayerPrefs.SetInt ("track03 opponent02 finalsWon", m.inventory [3].items [3].opponents [2].finalsWon);

		// Opponent 03 on track 03.
		PlayerPrefs.SetFloat ("track03 opponent03 bestReaction", m.inventory [3].items [3].opponents [3].bestReaction);
		PlayerPrefs.SetFloat ("track03 opponent03 bestET", m.inventory [3].items [3].opponents [3].bestET);
		PlayerPrefs.SetFloat ("track03 opponent03 bestSpeed", m.inventory [3].items [3].opponents [3].bestSpeed);
		PlayerPrefs.SetInt ("track03 opponent03 wins", m.inventory [3].items [3].opponents [3].wins);
		PlayerPrefs.SetInt ("track03 opponent03 raceCount", m.inventory [3].items [3].opponents [3].raceCount);
		PlayerPrefs.SetInt ("track03 opponent03 finalsParticipated", m.inventory [3].items [3].opponents [3].finalsParticipated);
		PlayerPrefs.SetInt ("track03 opponent03 finalsWon", m.inventory [3].items [3].opponents [3].finalsWon);

		PlayerPrefs.SetFloat ("track03 opponent04 bestReaction", m.inventory [3].items [3].opponents [4].bestReaction);
		PlayerPrefs.SetFloat ("track03 opponent04 bestET", m.inventory [3].items [3].opponents [4].bestET);
		PlayerPrefs.SetFloat ("track03 opponent04 bestSpeed", m.inventory [3].items [3].opponents [4].bestSpeed);
		PlayerPrefs.SetInt ("track03 opponent04 wins", m.inventory [3].items [3].opponents [4].wins);
		PlayerPrefs.SetInt ("track03 opponent04 raceCount", m.inventory [3].items [3].opponents [4].raceCount);
		PlayerPrefs.SetInt ("track03 opponent04 finalsParticipated", m.inventory [3].items [3].opponents [4].finalsParticipated);
		PlayerPrefs.SetInt ("track03 opponent04 finalsWon", m.inventory [3].items [3].opponents [4].finalsWon);

		PlayerPrefs.SetFloat ("track03 opponent05 bestReaction", m.inventory [3].items [3].opponents [5].bestReaction);
		PlayerPrefs.SetFloat ("track03 opponent05 bestET", m.inventory [3].items [3].opponents [5].bestET);
		PlayerPrefs.SetFloat ("track03 opponent05 bestSpeed", m.inventory [3].items [3].opponents [5].bestSpeed);
		PlayerPrefs.SetInt ("track03 opponent05 wins", m.inventory [3].items [3].opponents [5].wins);
		PlayerPrefs.SetInt ("track03 opponent05 raceCount", m.inventory [3].items [3].opponents [5].raceCount);
		PlayerPrefs.SetInt ("track03 opponent05 finalsParticipated", m.inventory [3].items [3].opponents [5].finalsParticipated);
		PlayerPrefs.SetInt ("track03 opponent05 finalsWon", m.inventory [3].items [3].opponents [5].finalsWon);

		// Final block of save; once it runs, every key that load reads has been written except the
		// few item flags load sets directly.
		PlayerPrefs.SetFloat ("track03 opponent06 bestReaction", m.inventory [3].items [3].opponents [6].bestReaction);
		PlayerPrefs.SetFloat ("track03 opponent06 bestET", m.inventory [3].items [3].opponents [6].bestET);
		PlayerPrefs.SetFloat ("track03 opponent06 bestSpeed", m.inventory [3].items [3].opponents [6].bestSpeed);
		PlayerPrefs.SetInt ("track03 opponent06 wins", m.inventory [3].items [3].opponents [6].wins);
		PlayerPrefs.SetInt ("track03 opponent06 raceCount", m.inventory [3].items [3].opponents [6].raceCount);
		PlayerPrefs.SetInt ("track03 opponent06 finalsParticipated", m.inventory [3].items [3].opponents [6].finalsParticipated);
		PlayerPrefs.SetInt ("track03 opponent06 finalsWon", m.inventory [3].items [3].opponents [6].finalsWon);
	}
	#endregion
}
