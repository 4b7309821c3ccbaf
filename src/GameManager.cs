using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;
using Prime31.ZestKit;

//*************************************************************************************
//the central manager.
//monobehavior script on an empty gameobject
//tagged as "GameManager"
//*************************************************************************************
public class GameManager : Photon.MonoBehaviour
{
	public float yellowTime = 1.00f;
	public int handicapLimit = 100;
	[HideInInspector] public string fallbackPlayername = "PLAYER0000";
	public float SteeringSensitivity = 1.00f;
	public float burnoutgame_minEngineBonus = .010f;
	public float burnoutgame_maxEngineBonus = .050f;
	public float burnoutgame_increaserate = .20f;
	public float burnoutgame_decreaserate = .035f;
	
	#region Vars
	public gamemode			gameMode;
	public gamestate		gameState;
	public gamestate		networkPlayerState;

	public bool				multiplayer;
	public UIManager		ui;
	[HideInInspector] public lightTree_controller lightTree;
    public ObscuredInt			credits;
    [HideInInspector] public bool unlimitedCredits = false;
    public vehicle			player;
	public vehicle			networkPlayer;

	public opponent			Opponent;

	public int				OpponentNum;		//the selected opponent that player will compete against

	public itemType[]		inventory;

	public int[]			storeLiveries;
	public int[]			storeHelmets;

	public Transform[]		spawnPoint;

	public int			    carMPH;

	public bool			    crashed;

	public bool				NPC_finishedRace = false;	
	public bool				player_finishedRace = false; 

	public int				NPC_wins;
	public bool				NPCcrashed;

	public GameObject		CPUprefab;
	public GameObject		CPUgo;
	public NPC_VehicleController  NPCvehicle;
	
    //camera
    public string			camLabel;
    public int				camMode;
	
	//gameplay
    public bool				tiltSteering;
	public bool				tutorial;
	public bool				clutch;
	[HideInInspector] public bool prestage;
	public soundController	soundContrllr;
	public Transform		engineOffset;
	
    //analytics, perks
    public int				crashCount;
	public int				raceCount;
	public int				raceCount_MP;

	public bool				gamecenter_active;
	public bool				firstRun;
	
	//graphics option
	public float			mipMapBias = 0.0f;
	public Material[]		mipMaps = null;
	
    //editor
	[HideInInspector] public bool editor;
	[HideInInspector] public bool iphone;	
	
	//references
	public GameObject		track;
	public camController	cam;
	
	#endregion
	
	private float timer;

#region Per-Levelwins/losses, levelup tracking

	public int[] round;
	public int[] level;

#endregion

	public int[] blueprintingPrice;
	public bool[] blueprintingPurchased;
	public float[] blueprintingPowerBonus;
	public float raceBeginTime;

	public float ETbeginTimePlayer;
	public float ETbeginTimeOpponent;

[HideInInspector] public int firstofflineRaceCount;
[HideInInspector] public int firstofflineRaceCount_MP;

	public AudioClip buySound;
	private AudioSource buyAudio;

	public Texture playerHelmetTexture;
	public Texture opponentHelmetTexture;

	[HideInInspector] public int screenshotCount = 0;
	[HideInInspector] public int lossCount = 0;

	public matchmaker Matchmaker;

	[HideInInspector] public bool soundOption;
	public bool EverythingUnlockedPurchased;

	public bool resetting = false; 

	public static GameManager Instance { get; private set; }

	private bool P1prestaging;
	private bool P2prestaging;
	private bool P1staging;
	private bool P2staging;

	public CAM_SmoothFollow cam00controller;

	private bool raceAccepted;		//ultimately a flag both players need to turn to true before the countdown can begin
	private bool opponentAccepted;	//flag sent via rpc indicating the opponent has accepted the race

	public int[] prizeWin_MP;
	public int[] prizeLoss_MP;

	[HideInInspector] public float burnoutgame_engineBonus;
	public float[] burnoutgame_autoPilotPower;
	public float[] burnoutgame_stagingPosition;
	public float[] perChassisBurnoutDistances;

	private GameObject CPUchassis;
	private GameObject CPUengine;
	private GameObject CPUtire;

	//*************************************************************************************
	private void Awake()
	{
		// Survives the menu scene reload done by the exit coroutines.
		DontDestroyOnLoad(gameObject);
		ZestKit.enableBabysitter = true;
		
		// Set before the Init calls and the UI setup, which may read Instance.
		Instance = this;

		UIManager.Instance = ui;

		PurchaseManager.Init();
		QualityManager.Init();
		GameServices.Init();

          if (Application.isEditor)
          {
               // -1 removes the editor profiler's sample limit. Builds are capped at 60 fps
               // instead.
               Profiler.maxNumberOfSamplesPerFrame = -1;
          }
          else
          {
               Application.targetFrameRate = 60;
          }
          
          //audio setup
          buyAudio = gameObject.AddComponent<AudioSource>();
          buyAudio.loop				= false;
          buyAudio.playOnAwake			= false;
          buyAudio.clip				= buySound;
          buyAudio.volume                      = 1;
          
          // mipMaps must be assigned, and each material must have a main texture.
          for (int i = 0; i < mipMaps.Length; i++)
          {
               mipMaps[i].mainTexture.mipMapBias = mipMapBias;
          }
          
		// The saved state must be loaded before everything below, which reads raceCount, firstRun,
		// lanes and stages.
		retrievePrefs();
		
		// firstrun tutorial
		if (raceCount == 0) tutorial = true;
		
		// sound option screen
		// controls audiolistener 
		if (!soundOption)	AudioListener.volume = 0;
		else				AudioListener.volume = 1;
		
		//configure the default opponent 
		Opponent = inventory[3].items[player.racingSeries].opponents[OpponentNum];
		
		if (firstRun)
		{
			// For example, 42 becomes PLAYER0042. The name is used only when the stored name is
			// empty.
			fallbackPlayername = "PLAYER" + Random.Range(0, 9999).ToString("0000");
			gamecenter_active = true;
			
			//reset to the free-camaro
			player.livery = 0;
			player.helmetID = 0;
			
			//configure the default opponent - we might force it here
			Opponent = inventory[3].items[player.racingSeries].opponents[0];
		}


		//fixes any issues if player qualified without actually winning the race
		if(Opponent.wins > Opponent.raceCount) Opponent.raceCount = Opponent.wins;

		//name check - just in case the player's name lost it's contents because the editor didn't retrieve it
		if (player.playername == string.Empty) player.playername = fallbackPlayername;


		ui.init();
		ui.refreshHelmets();
		ui.refreshCredits(credits);

		respawnTrack(player.racingSeries);

		spawnDummyVehicle();
		spawnCPUvehicle();

		soundContrllr = GetComponent<soundController>();
		
		cam.activateMainMenuCamera();

		gameState = gamestate.mainmenu;

		// Lane 0 is not a valid lane and is mapped to the right lane (2). Lanes 1 and 2 are set
		// again as they are.
		if (player.lane == 0) setLaneRight();
		if (player.lane == 1) setLaneLeft();
		if (player.lane == 2) setLaneRight();

     }//end awake

	//*************************************************************************************
	private IEnumerator greenLightsTimer()
	{
		// The greens light .2 s after the yellow. The opponent's comes first, and a disqualified
		// player gets none.
		yield return new WaitForSeconds(.2f);

		//turn on the opponent's green
		lightTree.greenlight(getOpponentLane());

		//extinguish the yellow
		//intentionally NOT changing the game-state
		lightTree.yellowOff();

		//turn player's green light on
		if (player.isDisqualified) yield break;

		lightTree.greenlight(getPlayerLane());
		yield break;

	}//end greenLightsTimer

     //*************************************************************************************
     // return to the main menu and reset everything
     public IEnumerator exitRaceToMainMenu()
     {
          // Leaving during a race counts as a loss of the round.
          if (gameState == gamestate.racing) round[player.racingSeries] = 1;    //lose round when exiting unfinished race

          gameState = gamestate.mainmenu;
          networkPlayerState = gamestate.mainmenu;

          Matchmaker.cancelMatchmaker();

          Resources.UnloadUnusedAssets();
          
          //leave lobby & wait for disconnect before re-initialization
          if (gameMode == gamemode.multiplayer)
          {
               // Waits until Photon is fully disconnected. Loading the menu earlier would start
               // the new scene while still connected.
               while (PhotonNetwork.connectionState != ConnectionState.Disconnected)
               {
                    Debug.Log("waiting for photon to disconnect. ConnectionState: " + PhotonNetwork.connectionState);
                    yield return null;
               }
          }

          gameMode = gamemode.singleplayer;
          
          // Waits for the scene load to finish before spawning into the new scene.
          Application.LoadLevel("menu");
          while (Application.isLoadingLevel) { yield return null; }
          
          // Set again after the load, since the code that ran during loading may have changed it.
          gameState = gamestate.mainmenu;
          networkPlayerState = gamestate.mainmenu;

          respawnTrack(player.racingSeries);
          
          savePrefs();
          
          despawnCPUvehicle();
          spawnCPUvehicle();

          despawnPlayerVehicle();
          spawnDummyVehicle();

          ui.HUDmenu.Close();
          ui.hide(ui.raceinfoPanel);
          ui.mainmenu.open();
          ui.hide(ui.HUDmessages);
          
          ui.mainmenu.transform.position = Vector3.zero;

          cam.activateMainMenuCamera();

		// Stops every coroutine on this object, including race loops still waiting, as the last
		// step.
		StopAllCoroutines();

	}//end exitRaceToMainMenu

     //--------------------------------------------------------------------------------
     //exit to the upgrade garage
     public IEnumerator exitRaceToGarage()
     {
          if (gameState == gamestate.racing) round[player.racingSeries] = 1;    //lose round when exiting unfinished race

          gameState = gamestate.mainmenu;
          networkPlayerState = gamestate.mainmenu;

          Matchmaker.cancelMatchmaker();

          // Progress is saved before the half-second delay, so quitting during the exit does not
          // lose it.
          savePrefs();			//save the state before we start the leave-process

	     yield return new WaitForSeconds(.5f);
	     
	     Resources.UnloadUnusedAssets();
          
          //leave lobby & wait for disconnect before re-initialization
          if (gameMode == gamemode.multiplayer)
          {
               while (PhotonNetwork.connectionState != ConnectionState.Disconnected)
               {
                    yield return null;
               }
          }
          
          gameMode = gamemode.singleplayer;

          Application.LoadLevel("menu");
          while (Application.isLoadingLevel) { yield return null; }
          
          gameState = gamestate.mainmenu;
          networkPlayerState = gamestate.mainmenu;
          
          respawnTrack(player.racingSeries);
          
          savePrefs();
          
          despawnCPUvehicle();

          despawnPlayerVehicle();
          spawnDummyVehicle();
          // The garage car is kinematic so physics does not move it while it is displayed.
          player.go.GetComponent<Rigidbody>().isKinematic = true;

          cam.activeStoreCam(1);

          despawnTrack();
          
          ui.HUDmenu.Close();
          ui.hide(ui.raceinfoPanel);
          ui.upgradesMenu.Open();
          ui.selectCategory(itemCategory.engine);
          ui.refreshStageButtons();
          ui.refreshCredits(credits);
          ui.refreshSliders();
          ui.selectStage(ui.sel.stage);         //refreshes the right-panel text
          ui.hide(ui.HUDmessages);

		StopAllCoroutines();

	}//end exitRaceToGarage

     //-----------------------------------
     private IEnumerator WaitForSecondsEscapeOnReset(float timeout)
     {
          // Converts the duration into an absolute end time. For example, 0.3 s at Time.time 10
          // ends at 10.3.
          timeout += Time.time;   //time is actually the absolute(abstract) date - so we can just override the timeout value with it
          
          while (Time.time < timeout)
          {
               if (resetting) Debug.Log("breaking yield-loop for restart!!");
               if (resetting) break;
               // Checks resetting once per frame, so a reset ends the wait within one frame.
               yield return new WaitForSeconds(Time.deltaTime);
          }                    
     }//end WaitForSecondsEscapeOnReset

     //*************************************************************************************
     public void resetSingleplayerRace()
	{
		// A reset is ignored while crashed.
		if (crashed) return;
		
		// resets the singleplayer game mode
		resetting = true;
		clutch = false;
		player.controller.input = false;       //makes it difficult to trigger inputs while it's resetting the race
		
		vehicle sel = player;
		
		if (camMode == 0) cam00controller.LookAtForward();
		
		player_finishedRace = false; 
		NPC_finishedRace = false;
		lightTree.reset();
		
		player.controller.flameLight.GetComponent<Light>().intensity = 0;
		player.controller.flames.transform.localScale = Vector3.zero;
		
		sel.RT = 0;

	    ui.SetBurnoutBar(0);

		StartCoroutine(sel.controller.resetVehicle());

		spawnUpgrades_localPlayer(player.chassis_stage, player.engine_stage, player.tire_stage, getLiveryID());
		
		gameState = gamestate.tapToContinue;
		
		timer = 0;
		StartCoroutine(NPCvehicle.resetVehicle());
		NPCvehicle.setDifficulty();
		NPCvehicle.SetupGears();
		
		//update the progression to the next round, track and level
		if (player.hasWon)
		{
			// After a win, a random opponent from the series is picked for the next round.
			Opponent = getOpponent();

			//fix for issue, where opponent would have more raceCount than wins
			if (Opponent.wins > Opponent.raceCount) Opponent.raceCount = Opponent.wins;
			
			round[player.racingSeries]++;			//advance one round
		}
		
          //reset
          if (!player.hasWon)     round[player.racingSeries] = 1;
          if (player.isDisqualified)  round[player.racingSeries] = 1;
		
		if (round[player.racingSeries] > 4) round[player.racingSeries] = 1;		//reset after done
		
		StartCoroutine(ui.showRaceInfo_SP_start());
		
		// The flags are cleared only after the round logic above has used them.
		player.wonFinal = player.hasWon = player.isDisqualified = false;
		
		// The opponent is given new power and reaction before its parts are rebuilt.
		refreshOpponentEnginePower();

		spawnUpgrades_NPC();
		savePrefs();
	}
	//end resetSingleplayerRace

	//*************************************************************************************
	//SINGLE PLAYER
	public IEnumerator startSingleplayerRace(int trackID)
	{
		gameMode = gamemode.singleplayer;
		StartCoroutine(ui.loadingSplash());
		yield return new WaitForSeconds(.5f);
		ui.tracksMenu.close();
		ui.HUDmenu.Open();

         ui.SetBurnoutBar(0);

         Opponent = inventory[3].items[trackID].opponents[OpponentNum];

		respawnTrack(trackID);
		StartCoroutine(ui.showRaceInfo_SP_start());
		if (tutorial) ui.show(ui.tutorial);

		
		despawnCPUvehicle();
		spawnCPUvehicle();
		despawnPlayerVehicle();

		SpawnSingleplayerVehicle();

		cam.activateDrivingCamera();
		savePrefs();
	}//end startSingleplayerRace

	//#############################################################################
	//*************************************************************************************
	//DUMMY VEHICLE CONTROLLER (main-menu & garage)
	//         spawn dummy vehicle
	private bool spawnDummyVehicle()
	{
		// Index 0 of spawnPoint is only logged as a warning here. Valid lanes are 1 and 2.
		int laneID = player.lane;
		if (laneID == 0)  Debug.Log("WARNING: player lane is 0");
		
		Vector3 pos = spawnPoint[laneID].position;
		Quaternion rot = spawnPoint[laneID].rotation;
		
		player.go = (GameObject)Instantiate(Resources.Load("dragster_singleplayer"), pos, rot);
		player.go.name = "SPAWN: dummy dragster";
		
		player.controller = player.go.GetComponent<vehicleControllerScript>();
		player.controller.setupAsDummyCar();
		
		player.soundContrllr = player.go.GetComponent<soundController>();
		player._crashController = player.go.GetComponent<CrashController>();

		// Stages are checked against purchases before the parts are spawned.
		verifyUpgrades();

		spawnUpgrades_localPlayer(player.chassis_stage, player.engine_stage, player.tire_stage, getLiveryID());
		
		return true;
	}//end spawnDummyVehicle

	//*************************************************************************************
	//SINGLEPLAYER
	//         spawn the single player dragster
	private void SpawnSingleplayerVehicle()
	{
		int laneID = player.lane;
		if (laneID == 0)  Debug.Log("WARNING: player lane is 0");
		
		//find the player vehicle
		Vector3 pos = spawnPoint[laneID].position;
		Quaternion rot = spawnPoint[laneID].rotation;

		player.go = (GameObject)Instantiate(Resources.Load("dragster_singleplayer"), pos, rot);
		player.go.name = "singlePlayer dragster";
		
		player.controller = player.go.GetComponent<vehicleControllerScript>();
		StartCoroutine(player.controller.setupAsSingleplayer());

		player.soundContrllr = player.go.GetComponent<soundController>();
		player._crashController = player.go.GetComponent<CrashController>();

          verifyUpgrades();

          spawnUpgrades_localPlayer(player.chassis_stage, player.engine_stage, player.tire_stage, getLiveryID());
          player.controller.setFinishLine();
          ui.refreshHelmets();
	}//end SpawnSingleplayerVehicle

	//*************************************************************************************
     //spawn the cpu dragster in SINGLE PLAYER
	public void spawnCPUvehicle()
	{
		//which lane is the opponent in
		int laneID = getOpponentLane();
		// The CPU spawns in the lane opposite the player.
		Vector3 pos = spawnPoint[laneID].position;
		Quaternion rot = spawnPoint[laneID].rotation;

		CPUgo = (GameObject)Instantiate(CPUprefab, pos, rot);
		CPUgo.name = "SPAWN: NPC dragster";
		
		NPCvehicle = CPUgo.GetComponent<NPC_VehicleController>();
		NPCvehicle.init();
		NPCvehicle.setFinishLine();
		NPCvehicle.sp = spawnPoint[laneID];
		NPCvehicle.setDifficulty();
		refreshOpponentEnginePower();
		
		
		spawnUpgrades_NPC();
	}//spawnCPUvehicle

	//*************************************************************************************
	//despawn the main vehicle
	// Used by SP and MP alike
	private void despawnPlayerVehicle()
	{
		Destroy(player.go);
	}//end despawnPlayerVehicle

	//*************************************************************************************
	//despawn the cpu vehicle
	public void despawnCPUvehicle()
	{
          // Only destroyed if present, since a CPU car is not always spawned.
          if (CPUgo != null)	Destroy(CPUgo);
	}//end despawnCPUvehicle

	//*************************************************************************************
	//the finish line event was triggered for the player's car
	//check for a win or loss
	public IEnumerator playerCrosslineSingleplayer()
	{
		player.controller.input = false;
		//check if the player fails before finishing the race
		if (player.isDisqualified)
		{
			// A disqualified player still waits for the CPU to finish. The opponent gets the win
			// without any time comparison.
			player_finishedRace = true;
			
			//wait until opponent finishes
			while (!NPC_finishedRace)
			{
				yield return null;
			}
			
			Opponent.wins++;
			if(round[player.racingSeries] == 4) Opponent.finalsWon++;
			StartCoroutine(ui.showRaceInfo_SP_endOfRace());
			yield break;
		}

		player_finishedRace = true;

		//determine elapsed time.
		player.ET = Time.time - ETbeginTimePlayer;

		// Both ETs must exist before they are compared.
		while (!NPC_finishedRace)
			yield return null;
		

		//ET collision protection:
		//slightly alter one of the ETs to avoid collisions.
		if (player.ET == Opponent.ET)
		{
          		// The random .001 to .005 s is added to the opponent, so a tied ET always goes to
          		// the player.
          		float botrand = Random.Range(.001f, .005f);
          		Debug.Log("****ET's are the same. Adding " + botrand.ToString("0.000f"));
			Opponent.ET += botrand;
		}

		// Total time = elapsed time + reaction time. For example, ET 7.2 + RT 0.4 = 7.6.
		player.TT = player.ET + player.RT;
		Opponent.TT = Opponent.ET + Opponent.reaction;

	
		// A tie in total time goes to the player.
		if (player.TT <= Opponent.TT) player.hasWon = true;
		else player.hasWon = false;
		
		if (player.hasWon) 
		{
               lossCount = 0;
               player.wins++;
               if (round[player.racingSeries] == 4)
               {
                    player.wonFinal = true;
                    player.soundContrllr.winFinal();
                    player.finalsWon++;
                    // Winning round 4 (the final) raises the level for this series, which makes
                    // the opponents harder.
                    level[player.racingSeries]++;   //advance to the next level (not entering NG+ levels!!!)
               }
          }
          
		else 
		{
			lossCount++;
          		Opponent.wins++;
          		if (round[player.racingSeries] == 4) Opponent.finalsWon++;
		}

          // A best value of 0 means it was never set, so the first result always becomes the best.
          if (Opponent.reaction < Opponent.bestReaction || Opponent.bestReaction == 0)
               Opponent.bestReaction = Opponent.reaction;

          if (Opponent.ET < Opponent.bestET || Opponent.bestET == 0)
               Opponent.bestET = Opponent.ET;
          
          Opponent.speed = NPCvehicle.maxSpeed;
          if (Opponent.speed > Opponent.bestSpeed || Opponent.bestSpeed == 0)
               Opponent.bestSpeed = Opponent.speed;
          
		inventory[3].items[player.racingSeries].opponents[OpponentNum] = Opponent;

		player.MPH = player.controller.maxSpeed;

		if (player.ET < player.bestET || player.bestET == 0)
		{
			player.bestET = player.ET;
			ui.newBestET = true;
		}

		if (player.RT < player.bestRT || player.bestRT == 0)
		{
			player.bestRT = player.RT;
			ui.newBestRT = true;
		}

		if (player.MPH > player.bestMPH || player.bestMPH == 0)
		{
			player.bestMPH = player.MPH;
			ui.newBestSPD = true;
		}
		
		// The first-off-the-line count goes up only when the player reacted strictly faster.
		if (player.RT < Opponent.reaction)
			player.firstoffline++;

		ui.refreshBluepritingUI();

		StartCoroutine(ui.showRaceInfo_SP_endOfRace());
		if (player.hasWon)
		{
               if (soundOption)
               {
                    float volume = 0.75f;
                    if (player.wonFinal) volume = 1;
                    
                    AudioController.Play("Coins27", volume, 0, 0);
                    // The coin sound plays for .8 s before the register sound. Both play only with
                    // sound enabled.
                    yield return new WaitForSeconds(.8f);

                    AudioController.Stop("Coins27");
                    AudioController.Play("Cash Register", volume, 0, 0);
               }

               // The win prize is indexed by the round, 1 to 4. Index 5 holds the loss prize, so
               // prizemoney needs at least 6 entries.
               int amount = inventory[3].items[player.racingSeries].prizemoney[round[player.racingSeries]];
			
               addCredits(amount);
               ui.PostRaceCreditsAnim(amount);
		}
		
		if (!player.hasWon)
		{
               int amount = inventory[3].items[player.racingSeries].prizemoney[5];
               
               addCredits(amount);
               ui.PostRaceCreditsAnim(amount);
		}
		
		
		if (gameMode == gamemode.singleplayer) ui.refreshHints();
		
		// A short pause before saving, so the prize and records are in place first.
		yield return new WaitForSeconds(.2f);

		savePrefs();
          GameServices.Submit();
	}//end playerCrosslineSingleplayer


	//**************************************************************************************************
	//OPPONENT
	//         the finish line event was triggered, check for a win or loss (time for 1/8th mile)
	public void opponentCrossFinishline()
	{
		// Measured from ETbeginTimeOpponent. The player's ET is compared only after this flag is
		// set.
		Opponent.ET = Time.time - ETbeginTimeOpponent;
		NPC_finishedRace = true;
	}//end opponentCrossFinishline

	//#############################################################################
	//#############################################################################
	//#############################################################################

	//*************************************************************************************
	private IEnumerator prestagePlayer()
	{
          P1prestaging = true;
          yield return StartCoroutine(WaitForSecondsEscapeOnReset(Random.Range(.5f, 2.5f)));
          
          lightTree.prestageLane(player.lane);
          
          P1prestaging = false;
          setGameState(gamestate.prestaged);
	}//end prestagePlayer
	
	//*************************************************************************************
	private IEnumerator prestageOpponent()
	{
          P2prestaging = true;
          yield return StartCoroutine(WaitForSecondsEscapeOnReset(Random.Range(.0f, 3.5f)));
          
          lightTree.prestageLane(getOpponentLane());
          
          P2prestaging = false;
	}//end prestageOpponent
	
	//*************************************************************************************
	private IEnumerator stagePlayer()
	{
          P1staging = true;
          yield return StartCoroutine(WaitForSecondsEscapeOnReset(Random.Range(.7f, 2f)));
          
          lightTree.stageLane(player.lane);
          
          P1staging = false;
          setGameState(gamestate.staged);
	}//end stagePlayer
	
	//*************************************************************************************
	private IEnumerator stageOpponent()
	{
          P2staging = true;
          yield return StartCoroutine(WaitForSecondsEscapeOnReset(Random.Range(.7f, 2f)));
          
          lightTree.stageLane(getOpponentLane());
          
          P2staging = false;
	}//end stageOpponent

	//*************************************************************************************
	//singlplayer
	public IEnumerator beginSinglePlayerRace()
	{
		// Waits for the camera to face forward, then for the first throttle press, before the
		// burnout. Every wait exits on reset.
		gameState = gamestate.waitingForBurnout;
          resetting = false;

		clutch = true;
		
		lightTree.reset();
		
		//*************
		//activate the player's controls
		if(camMode == 0)
		{
               while (cam00controller.lookForward)
               {
                    if (resetting) yield break;
                    yield return null;  //wait for the camera to face forward first
               }
		}
		else yield return StartCoroutine(WaitForSecondsEscapeOnReset(.3f));

		player.controller.input = true;     //enabled the player's input controls.
		
		while (player.controller.throttle == 0)
		{
               if (resetting) yield break;
               yield return null;
          }
		gameState = gamestate.burnout;
		
          yield return StartCoroutine(doLocalPlayerBurnout());        //Engine POWER BONUS!!!
          
          // Both prestage coroutines must finish before staging starts.
          while (P1prestaging || P2prestaging)
          {
               if (resetting) yield break;
               yield return null;
          }

          gameState = gamestate.prestaged;
          StartCoroutine(stagePlayer());
          StartCoroutine(stageOpponent());

          while (P1staging || P2staging)
          {
               if (resetting) yield break;
               yield return null;
          }
          
          gameState = gamestate.staged;

		yield return StartCoroutine(WaitForSecondsEscapeOnReset(.3f));

          lightTree.yellow();
		StartCoroutine(greenLightsTimer());

		//drop the clutch
		clutch = false;
          // The reaction time counts from this moment.
          raceBeginTime = Time.time;
          setGameState(gamestate.green);

          disableBlueprinting();

          // Throttle still held at green counts as a jump start.
          if (player.controller.throttle > 0)
          {
               player.isDisqualified = true;
               ui.redlighted();
               lightTree.redlight(getPlayerLane());
               setGameState(gamestate.racing);
               yield break;
          }

		//wait until you're punching the gas
		while (player.controller.throttle == 0)
		{
               if (resetting) yield break;
               yield return null;
          }
		
		setGameState(gamestate.racing);

		//*************
		//RT for the player is calculated after detecting the throttle (sensitivity equals the InputController application-timeout of 60fps)
		player.RT = Time.time - raceBeginTime;
		ETbeginTimePlayer = Time.time;

		ui.updatePlayerScoreboard(player.RT);	//show the new RT
		player.soundContrllr.takeOff();

		StartCoroutine(player.controller.fadeSkidmarks());
		player.controller.launch();
		
		// Counted only on a legal launch. Jump starts leave before this.
		raceCount++;
		Opponent.raceCount++;

          //in case of a prior error this will fix the data to not show none-sensical numbers - first patch for the update had some qualify issues
          if(Opponent.wins > Opponent.raceCount) Opponent.raceCount = Opponent.wins;

		firstofflineRaceCount++;
		
		if (round[player.racingSeries] == 4)
		{
			player.finalsParticipated++;
			Opponent.finalsParticipated++;
		}
	}//end beginSinglePlayerRace

	//#############################################################################
	//#############################################################################
	//#############################################################################
	//MULTIPLAYER
	//--------------------------------------
	//this is invoked also when pressing home-button on iphone
	void OnApplicationPause(bool pause)
	{
		if (gameMode == gamemode.multiplayer)
		{
			// Index 2 means matchmaking, where a pause is only logged. Any later state resets the
			// multiplayer race.
			if (localGameStateIndex() == 2)
			{
				Debug.Log("paused during matchmaking");
			}
			
			if (localGameStateIndex() > 2)
			{
				Debug.Log("paused during a race so triggering multiplayer-reset");
				resetMultiplayerRace(true);
			}
		}
		//don't handle the application pause when in singlplayer
	}//end OnApplicationPause

	//*************************************************************************************
     public void enterMultiplayerLobby()
     {
          gameMode = gamemode.multiplayer;

          ui.tracksMenu.close();
	     despawnCPUvehicle();
	     Destroy(player.go);

          resetMultiplayerRace(false);
     }//end enterMultiplayerLobby

     //--------------------------------------
	public void init_networkplayer()
	{
		// Sent buffered, so a client that enters the room later still receives the race setup.
		base.photonView.RPC("init_local_MP_race", PhotonTargets.OthersBuffered, player.MP_trackID, player.lane, player.playername, player.bestET_MP, player.bestMPH_MP, player.wins_MP, ui.calcMPwinsPercentage());
	}//end init_networkplayer

	//--------------------------------------
	[PunRPC] void init_local_MP_race(int trackID, int lane, string name, float bestET, float bestMPH, int wins, float winsPercent)
	{
		//here's where we determine who's gonna be the master-player, and set the opponent lane 
		if (PhotonNetwork.isMasterClient)
		{
			// The master keeps its own lane. The other client takes the opposite lane from the one
			// the master sent, so the two cars never share a spawn point.
			player.laneMP = player.lane;
		}
		else
		{
			if (lane == 1) player.laneMP = 2;
			else player.laneMP = 1;

			// The sender's track is used only when the index is in range. Otherwise the locally
			// chosen random track stays.
			if (trackID >= 0 && trackID < inventory[3].items.Length) player.MP_trackID = trackID;
		}

		track = (GameObject)Instantiate(inventory[3].items[player.MP_trackID].prefab);
		lightTree.SendMessage("setPosition", camMode);

		//network-specific
		networkPlayer.playername = name;
		networkPlayer.bestET = bestET;
		networkPlayer.bestMPH = bestMPH;
		networkPlayer.wins = wins;
		// The win percentage arrives as a float and is cut to a whole number.
		networkPlayer.winsPercent = (int)winsPercent;

          //assign the offline/network player
          //spawn offline-player
          Vector3 pos = spawnPoint[player.laneMP].position;
          Quaternion rot = spawnPoint[player.laneMP].rotation;

          // Spawned through Photon so the car exists on both clients.
          player.go = PhotonNetwork.Instantiate("dragster_multiplayer", pos, rot, 0);
          player.controller = player.go.GetComponent<vehicleControllerScript>();
          StartCoroutine(player.controller.setupAsMultiplayerLocal());

          player.soundContrllr = player.go.GetComponent<soundController>();
          player._crashController = player.go.GetComponent<CrashController>();

          spawnUpgrades_localPlayer(player.chassis_stage, player.engine_stage, player.tire_stage, getLiveryID());
          player.controller.setFinishLine();
          // Input stays off until both players accept.
          player.controller.input = false;
          
          setGameState(gamestate.tapToContinue);
          cam.multiplayerCam.setStationary();
          StartCoroutine(ui.showRaceInfo_MP_readyToRace());
	}//end init_local_MP_race

	//--------------------------------------
	public void youAcceptedRace()
	{
		raceAccepted = true;

		ui.activateAcceptLight(getPlayerLane());

		// Whichever acceptance arrives second, local or remote, finishes the handshake.
		if (opponentAccepted) bothPlayersAccepted();

		base.photonView.RPC("opponentAcceptedRace", PhotonTargets.Others);
	}//end youAcceptedRace

	//--------------------------------------
	[PunRPC] private void opponentAcceptedRace()
	{
		opponentAccepted = true;
		ui.activateAcceptLight(getOpponentLane());

		if (raceAccepted) bothPlayersAccepted();
	}//end opponentAcceptedRace

	//--------------------------------------
	private void bothPlayersAccepted()
	{
		// Both flags are cleared so the next race needs a new acceptance from each side.
		raceAccepted = false;
		opponentAccepted = false;
		
          setGameState(gamestate.waitingForBurnout);
          
		cam.multiplayerCam.startSlowTweening();

		StartCoroutine(ui.bothPlayersAccepted());
		
	}//end bothPlayersAccepted

	//--------------------------------------
	public void raceRejected()
	{
		// The other client is told first, then both clients reset.
		base.photonView.RPC("youWereRejected", PhotonTargets.Others);
		resetMultiplayerRace(false);
	}//end raceRejected

	//--------------------------------------
	[PunRPC] private void youWereRejected()
	{
		resetMultiplayerRace(false);
	}//end youWereRejected

	//--------------------------------------
	public void resetMultiplayerRace(bool UIisDelayed)
	{
          //fix for the edgecase of resetting while burning out and attaching first state before everything has been initialized;
		StartCoroutine(resetMultiplayerRaceEnumerator(UIisDelayed));
	}//end resetMultiplayerRace
	
	//--------------------------------------
	private IEnumerator resetMultiplayerRaceEnumerator(bool UIisDelayed)
	{
		// Both states go to matchmaking at once. Setting resetting makes running race loops exit
		// at their next check.
		gameState = networkPlayerState = gamestate.matchmaking;

		resetting = true;

		ui.ShowRaceInfo_MP_matchmaking(UIisDelayed);

		yield return new WaitForSeconds(.5f);

		cam.activeMultiplayerCam();

		if (track != null) Destroy(track);

		cam00controller.LookAtForward();

		clutch = false;
		if (player.controller) player.controller.input = false;

		player_finishedRace = false;
		NPC_finishedRace = false;

		ui.SetBurnoutBar(0);

		timer = 0;
		player.hasWon = player.isDisqualified = false;
		DNFcountdown = false;

		raceAccepted = false;
		opponentAccepted = false;

		networkPlayer.ET = networkPlayer.RT = networkPlayer.TT = networkPlayer.MPH = 0;
		networkPlayer.isDisqualified = false;
		// The network player's helmet is reset to ID 4 for each new match.
		networkPlayer.helmetID = 4;

		savePrefs();
          
          // Picks a random track for the next match. A client that is not master replaces it with
          // the master's track in init_local_MP_race.
          player.MP_trackID = Random.Range(0, inventory[3].items.Length);
          Matchmaker.StopAllCoroutines();
          Matchmaker.StartMatchmaker();
	}//end resetMultiplayerRace

	//--------------------------------------
	public IEnumerator beginMultiplayerRace()
	{
	     resetting = false;
	     
	     clutch = true;
	     lightTree.reset();
	     
	     player.controller.input = true;

          ui.isRestartButtonActive = true;

          //*******************
          //CARS ARE SPAWNED, MASTER DETERMINES STARTING THE RACE
		//wait for the burnout start event which is typically triggered by pressing the throttle
		//however, if they don't for a couple of seconds, automatically trigger this step 
		float countdownBeginTime = Time.time + 2;
		// The countdown UI appears 2 s after entry. The burnout starts on its own 5 s later (7 s
		// in total) if the throttle is never pressed.
		float autostartTime = countdownBeginTime + 5f;
		bool timedout = false;

          // A destroyed Unity object compares as null, so this check catches the controller being
          // torn down by a scene change.
          if(player.controller)	//scene-destruction results in destroyed controller - this is the disconnect case and doesn't need to be an error
          {
               while (player.controller.throttle == 0)
               {
                    if (resetting || !player.controller) yield break;

                    // Show the opponent's prestage light as soon as its state passes index 5.
                    if (networkGameStateIndex() > 5)          //network-player is in the staging beams 
		          {
				     lightTree.prestageLane(getOpponentLane());
				}

				float sel1 = Time.time;
				if (sel1 > countdownBeginTime && timedout == false)
				{
					timedout =true;
						//here we start a countdown to start the race
						StartCoroutine(ui.burnoutCountdown());
				}
				if (sel1 > autostartTime) break;

				yield return null;
			}
		}
		else
		{
		     yield break;
		}

          ui.hideFeedback();
          cam.multiplayerCam.startNormalTweening();

          yield return StartCoroutine(doLocalPlayerBurnout());		//composition-root!!  the local burnout and synchronization happen here

		//require both to have completed the burnout task.
          while (localGameStateIndex() < 6)
          {
               if (resetting) yield break;
               yield return null;
          } 
          lightTree.prestageLane(getPlayerLane());

          while (networkGameStateIndex() < 6)
          {
               if (resetting) yield break;
				yield return null;
			}
           lightTree.prestageLane(getOpponentLane());
           
          cam.multiplayerCam.startFastTweening();          
		// Both bounds are 2, so this always waits 2 seconds.
		yield return StartCoroutine(WaitForSecondsEscapeOnReset(Random.Range(2f, 2f)));

          lightTree.stageLane(getPlayerLane());
          setGameState(gamestate.staged);
          // Our stage light comes on first. The opponent's stage light waits until its state
          // reaches index 7.
          while (networkGameStateIndex() < 7)
          {
               if (resetting) yield break;
               yield return null;            
          }
          
          lightTree.stageLane(getOpponentLane());
          
          yield return StartCoroutine(WaitForSecondsEscapeOnReset(.4f));
          
          lightTree.yellow();
          
		StartCoroutine(greenLightsTimer());

		//drop the clutch
		clutch = false;
          raceBeginTime = Time.time;
          setGameState(gamestate.green);

          disableBlueprinting();

          if(player.controller)
          {
			// Throttle still held at green counts as a jump start: disqualify, show the red light
			// and leave the race running.
			if (player.controller.throttle > 0)
			{
				player.isDisqualified = true;
				ui.redlighted();
				lightTree.redlight(getPlayerLane());
				setGameState(gamestate.racing);
				yield break;
			}
		}
		else
		{
		     yield break;      //scene-destruction results in destroyed controller - this is the disconnect case and doesn't need to be an error
		}

          if(player.controller)
          {
		     //wait until you're punching the gas
			while (player.controller.throttle == 0 && !player.isDisqualified)
			{
				if (resetting || !player.controller) yield break;		//yield-break alone doesn't clean up the Coroutines within the sc. 

				// Starts the DNF countdown once the opponent's state reaches index 11. The flag
				// keeps it from starting more than once.
				if (networkGameStateIndex() == 11 && DNFcountdown == false)
				{
					StartCoroutine(startDNFcountdown());
				}

				yield return null;
			}
		}
		else
          {
               yield break;      //scene-destruction results in destroyed controller - this is the disconnect case and doesn't need to be an error
          }
		

		if (player.isDisqualified) yield break;

		setGameState(gamestate.racing);
		ui.hideFeedback();
		// The flag is cleared here so the next race can start a countdown again.
		DNFcountdown = false;
		//*************
		//RT for the player is calculated after detecting the throttle (sensitivity equals the InputController application-timeout of 60fps)
		float timeNow = Time.time;
		player.RT = timeNow - raceBeginTime;
		ETbeginTimePlayer = timeNow;

		ui.updatePlayerScoreboard(player.RT);	//show the new RT
		// The RT is sent to the other client so both scoreboards show it.
		base.photonView.RPC("updateRTscoreboardNetworkPlayer",  PhotonTargets.Others, player.RT);	//update the network-player's scoreboard


          if (player.controller)
          {
               player.controller.playLaunchSound();
               StartCoroutine(player.controller.fadeSkidmarks());
               player.controller.launch();
          }
		else
		{
		     yield break;      //scene-destruction results in destroyed controller - this is the disconnect case and doesn't need to be an error
		}

          raceCount_MP++;
          firstofflineRaceCount_MP++;
	}//end beginMultiplayerRace

	//--------------------------------------
	[PunRPC] private void updateRTscoreboardNetworkPlayer(float RT)
	{
		ui.updateOpponentScoreboard(RT);
	}//end updateRTscoreboardNetworkPlayer

	//--------------------------------------
	private bool DNFcountdown = false;
	private IEnumerator startDNFcountdown()
	{
		DNFcountdown = true;

		// Five one-second steps. After each step the countdown stops if the state is above 9 or
		// below 3, so launching or a reset cancels the DNF.
		float delay = 1f;

		ui.setFeedback("    HIT THE GAS! DNF IN 5...");
		yield return new WaitForSeconds(delay);

		//autoCancel when reaching burnout or staging
          if (localGameStateIndex() > 9) yield break;
          if (localGameStateIndex() < 3) yield break;

          ui.setFeedback("    HIT THE GAS! DNF IN 4...");
		yield return new WaitForSeconds(delay);

		if (localGameStateIndex() > 9) yield break;		//autoCancel when reaching burnout or staging
    		if (localGameStateIndex() < 3) yield break;
    		
          ui.setFeedback("    HIT THE GAS! DNF IN 3...");
		yield return new WaitForSeconds(delay);

		if (localGameStateIndex() > 9) yield break;		//autoCancel when reaching burnout or staging
		if (localGameStateIndex() < 3) yield break;

		ui.setFeedback("    HIT THE GAS! DNF IN 2...");
		yield return new WaitForSeconds(delay);

		if (localGameStateIndex() > 9) yield break;		//autoCancel when reaching burnout or staging
		if (localGameStateIndex() < 3) yield break;

		ui.setFeedback("    HIT THE GAS! DNF IN 1...");
		yield return new WaitForSeconds(delay);

		if (localGameStateIndex() > 9) yield break;		//autoCancel when reaching burnout or staging
    		if (localGameStateIndex() < 3) yield break;

    		ui.setFeedback("");
    		
    		//DNF
          player.isDisqualified = true;

          ui.DNF();
          lightTree.redlight(getPlayerLane());
          setGameState(gamestate.racing);
		yield break;
	}//end startDNFcountdown

	//*************************************************************************************
	//the finish line event was triggered for the caller's car
	//check for a win or loss
	public IEnumerator playerCrosslineMultiplayer()
	{
		Debug.Log("local-player crossed finish line in a multiplayer race");

		player.controller.input = false;	//probably not required since hitting the finish line already kills the input?
          ui.isRestartButtonActive = false;

		//determine elapsed time.
		player.ET = Time.time - ETbeginTimePlayer;
		player.TT = player.ET + player.RT;
		player.MPH = player.controller.maxSpeed;

          //***************
          gameState = gamestate.finished;					//needs to be in here since photon-fetch could happen after the next race has already begun.
          base.photonView.RPC("networkPlayerFinishRace", PhotonTargets.OthersBuffered, player.ET, player.RT, player.MPH, player.isDisqualified);
          // The opponent has 5 seconds to report. If it does not, it is treated as disqualified,
          // and the local player wins if not disqualified too.
          float timeOut = Time.time + 5;
          while (networkPlayerState != gamestate.finished)
          {
               if (resetting) yield break;
               yield return null;     //waiting for network-player to tell us if this was a legit time

               if (Time.time > timeOut) { networkPlayerState = gamestate.finished; networkPlayer.isDisqualified = true; }    //network-player timed out
          }

		if (player.isDisqualified)
		{
		    StartCoroutine(ui.showRaceInfo_MP_endOfRace());
            Debug.Log("local-player was disqualified");
			yield break;
		}

          if (networkPlayer.isDisqualified)
          {
               player.hasWon = true;
		}
          else
          {
			// Exact ties on float ET are broken by adding .001 to .005 s to the network player's
			// time, only on this client.
			if (player.ET == networkPlayer.ET)        //equal is dirty!
			{
				Debug.Log("WARNING: BOTH ETs ARE THE SAME!");
				float ran = Random.Range(.001f, .005f);
				Debug.Log("****ET's are the same. Locally adding " + ran.ToString("0.000f") + "to network-player");					                
				networkPlayer.ET += ran;
				networkPlayer.TT = networkPlayer.ET + networkPlayer.RT;
			}
               
               // hasWon is set only on a win. It was cleared in the reset, so otherwise it stays
               // false.
               if (player.TT <= networkPlayer.TT) player.hasWon = true;
		}

		ui.refreshBluepritingUI();

          StartCoroutine(ui.showRaceInfo_MP_endOfRace());
		// A disqualified opponent always pays the win prize, whatever the times.
		if (player.hasWon || networkPlayer.isDisqualified)
		{
		    int amount = getMultiplayerPrize();

               addCredits(amount);
               ui.PostRaceCreditsAnim(amount);
               player.wins_MP++;
		}

		if (!player.hasWon)
		{
               // The loss prize is indexed by the highest purchased track, not by the track raced.
               int amount = prizeLoss_MP[getBestTrackUnlocked()];
			
               addCredits(amount);
               ui.PostRaceCreditsAnim(amount);
		}

		if (player.ET < player.bestET_MP || player.bestET_MP == 0)
		{
			player.bestET_MP = player.ET;
			ui.newBestET = true;
		}

		if (player.RT < player.bestRT_MP || player.bestRT_MP == 0)
		{
			player.bestRT_MP = player.RT;
			ui.newBestRT = true;
		}

		if (player.MPH > player.bestMPH_MP || player.bestMPH_MP == 0)
		{
			player.bestMPH_MP = player.MPH;
			ui.newBestSPD = true;
		}
		
		if (player.RT < networkPlayer.RT)
			player.firstoffline_MP++;
		
		//*****************************
		//save before showing the final UI to prevent loss of state in case of client-exit at this stage
		yield return new WaitForSeconds(.2f);

		savePrefs();

	     GameServices.Submit();
	}//end playerCrosslineMultiplayer

	//--------------------------------------
	[PunRPC] private void networkPlayerFinishRace(float ET, float RT, float MPH, bool isDisqualified)
	{
		networkPlayer.ET = ET;
		networkPlayer.RT = RT;
		networkPlayer.TT = networkPlayer.ET + networkPlayer.RT;
		networkPlayer.MPH = MPH;
          if (isDisqualified) networkPlayer.isDisqualified = true;
          networkPlayerState = gamestate.finished;
	}//end networkPlayerFinishRace

	//*************************************************************************************
     //State
     private void setGameState(gamestate state)
     {
          gameState = state;
          // The numeric state index is sent over the network. The staging checks compare these
          // numbers (>5, <6, <7, ==11, >9, <3), so reordering the gamestate enum changes the race
          // flow.
          int index = (int)state;
          
          // The state is sent only in multiplayer, and buffered so a client that joins late still
          // receives the latest state.
          if (gameMode == gamemode.multiplayer)
     	     base.photonView.RPC("updateNetworkPlayerState", PhotonTargets.OthersBuffered, index);
	}//end setGameState
	
	//--------------------------------------
	[PunRPC] private void updateNetworkPlayerState(int index) 
	{
          //only update state if there's another player in the same room
          if (PhotonNetwork.otherPlayers.Length > 0) networkPlayerState = (gamestate)index;
	}//end updateNetworkPlayerState
	
	//--------------------------------------
	private int networkGameStateIndex()
	{
	     return (int)networkPlayerState;
	}//end networkGameStateIndex
	
	//--------------------------------------
	public int localGameStateIndex()
	{
		return (int)gameState;
	}//end localGameStateIndex
	
	//--------------------------------------
	public int getMultiplayerPrize()
	{
	     //phase-in higher prize-money for faster player.
		int prizeWinner = prizeWin_MP[getBestTrackUnlocked()];
		int prizeLoser = prizeWin_MP[getBestTrackUnlocked()];
		int retval;

		// The win prize is doubled when the opponent's recorded best ET is set and faster than
		// ours. For example, a base of 500 pays 1000.
		if (networkPlayer.bestET > 0 && networkPlayer.bestET < player.bestET_MP)
		     retval = prizeWinner + prizeLoser;
		else retval = prizeWinner;

		return retval;
	}//end getMultiplayerPrize
	
	//--------------------------------------
	public string getMultiplayerPrizeDisplay()
	{
		int prizeWinner = prizeWin_MP[getBestTrackUnlocked()];
		int prizeLoser = prizeWin_MP[getBestTrackUnlocked()];
		string retval;

		// The text in square brackets is an NGUI color tag for the second amount.
		if (networkPlayer.bestET > 0 && networkPlayer.bestET < player.bestET_MP)
        		retval = prizeWinner.ToString("N0") + "[72ff00] + " + prizeLoser.ToString("N0");
		else retval = prizeWinner.ToString("N0");

		return retval;
	}//end getMultiplayerPrize

	//##################################################################################

	//--------------------------------------
	private IEnumerator doLocalPlayerBurnout()
    {
		setGameState(gamestate.burnout);

        float distance = perChassisBurnoutDistances[player.chassis_stage];
        float timeLimit = 2.5f;

        float beginTime = Time.time;
        float prestage = .85f;        //light will stay on for .8% of total rotation duration before other cars start to get into the beams

        float tireHeight = 0;

        // With timeLimit 2.5 and prestage .85, the prestage lights start at 2.125 s, while the
        // burnout still has .375 s left.
        float prestageLightTime = beginTime + timeLimit * prestage;
        float endTime = beginTime + timeLimit;
        float sliderValue = 0;
        float powerContribution = 0;

		Transform playerTrans = player.go.transform;
        float lastZpos = playerTrans.position.z;

		Rigidbody playerRB = player.go.GetComponent<Rigidbody>();

        player.controller.playBurnoutSound();

		playerRB.velocity = Vector3.zero;

		// The old bonus is cleared and power refreshed before taking upgradesBonus. This keeps the
		// previous burnout bonus out of the difference, so bonuses cannot stack from race to race.
		burnoutgame_engineBonus = 0;
		refreshPlayerEnginePower();
		float upgradesBonus = player.controller.enginePower - player.controller.baseEnginePower;

		bool prestageLight = false;

		float t = Time.time;

		EaseType easeType = EaseType.CubicOut;

		TweenParty vehicleMotionTweenGroup = new TweenParty(timeLimit);
		vehicleMotionTweenGroup.setEaseType(easeType);
        
		Vector3 playerToPos = player.go.transform.position + new Vector3(0, 0, distance);
		vehicleMotionTweenGroup.addTween(player.go.transform.ZKpositionTo(playerToPos, .300f));
		player.controller.setTireHeight = 1.00f;
		
		if (gameMode == gamemode.singleplayer)
		{
		     Vector3 opponentToPos = CPUgo.transform.position + new Vector3(0, 0, distance);
		     vehicleMotionTweenGroup.addTween(CPUgo.transform.ZKpositionTo(opponentToPos, .300f));
		}
		vehicleMotionTweenGroup.start();

		// The tire tween runs for half of timeLimit and ping-pongs once, so the tire squashes up
		// to 1.18 and returns within the full burnout time.
		TweenParty playerTireDeformTweenGroup = new TweenParty(timeLimit * .5f);
		playerTireDeformTweenGroup.setEaseType(easeType)
			.setLoops(LoopType.PingPong, 1);
		playerTireDeformTweenGroup.addTween(PropertyTweens.floatPropertyTo(player.controller, "setTireHeight", 1.180f, timeLimit * .5f));
		playerTireDeformTweenGroup.start();

        while (t < endTime)
        {
          // Leaving to the menu, a destroyed car or a reset stops both tween groups before
          // exiting. Otherwise they would keep driving transforms that may be gone.
          if (gameState == gamestate.mainmenu ||player.go == null || resetting)
          {
               vehicleMotionTweenGroup.stop(false);
               playerTireDeformTweenGroup.stop(false);
               yield break;
          }

          t = Time.time;

			float distDelta = playerTrans.position.z - lastZpos;

          lastZpos = playerTrans.position.z;

			// Tire spin follows the z distance the car moved this tick, divided by the wheel
			// radius. The opponent's wheels get the same rotation in singleplayer, so both cars
			// spin alike.
			Vector3 rotationAmount = Vector3.right * (distDelta * 75 / player.controller.wheelRadius) * Time.deltaTime * Mathf.Rad2Deg;

			for (int i = 0; i < 4; i++)
			{
				player.controller.wheels[i].tireGraphic.Rotate(rotationAmount);

				if (gameMode == gamemode.singleplayer) NPCvehicle.wheels[i].tireGraphic.Rotate(rotationAmount);
			}


			if (player.controller.throttle > 0)     //throttleFull uses the same threshold as the flames uses
			{
				// Mathf.Lerp moves the slider a fixed fraction of the remaining gap each physics
				// tick. With an increaserate of .20, it goes 0 -> .2 -> .36 -> .488 while the
				// throttle is held.
				sliderValue = Mathf.Lerp(sliderValue, 1, burnoutgame_increaserate);
			}
			else
			{
				sliderValue = Mathf.Lerp(sliderValue, 0, burnoutgame_decreaserate);
			}

          	// Worked numbers for the burnout score: a slider at 0.6 gives 0.75 and at 0.8 gives
          	// the peak of 1.0. Past 0.8 it falls fast: 0.85 gives 0.85 - 0.05*12 = 0.25, and 0.9
          	// gives -0.3. Only the value from the last tick before endTime counts.
          	if (sliderValue > .8f)
               powerContribution = sliderValue - (sliderValue - .8f) * 12; //most of the power-bonus will be lost in first stage but could be up to 1.2 when floored through the entire stage
          	else 
               powerContribution = sliderValue * 1.25f;					 //up to 1 when floored through the stage

			ui.SetBurnoutBar(sliderValue);

			//prestage before end of burnout to allow for a couple of ticks for the smoke to clear
	        if (t > prestageLightTime && !prestageLight && gameMode == gamemode.singleplayer) 
	        {
				prestageLight = true;
				
				StartCoroutine(prestagePlayer());
				if (gameMode == gamemode.singleplayer) StartCoroutine(prestageOpponent());
			}
	        
	        // The loop waits on the fixed update, so the lerp rates and the rotation are applied
	        // once per physics step, not once per rendered frame.
	        yield return new WaitForFixedUpdate();
        }

		//engineBonus = how floored the throttle was for the burnout game through the stage (in easeInOut format)
		burnoutgame_engineBonus = burnoutgame_minEngineBonus + upgradesBonus * burnoutgame_maxEngineBonus;
		burnoutgame_engineBonus *= powerContribution;

	
		refreshPlayerEnginePower();
		
		if (gameMode == gamemode.multiplayer) setGameState(gamestate.prestaged);     //prestaging is handled by network player, single player needs this prep-step
		yield break;
     }//end doLocalPlayerBurnout

	//##################################################################################

     //------------------------------------------
     //used by the animated vehicle in the garage to show the new upgrade
     public void loadUpgrade(itemBaseClass sel)
     {
          int engineLevel = player.engine_stage;
          int tireLevel = player.tire_stage;
          // This variable holds the chassis stage and is passed as the chassis argument.
          int tireSize = player.chassis_stage;
          
          if (sel.cat == itemCategory.engine)     engineLevel = sel.stage;
          if (sel.cat == itemCategory.tire)       tireLevel = sel.stage;
          if (sel.cat == itemCategory.chassis)    tireSize = sel.stage;

		spawnUpgrades_localPlayer(tireSize, engineLevel, tireLevel, getLiveryID());
     }//end loadUpgrade

	//--------------------------------------
	private bool spawnUpgrades_localPlayer(int chassisID, int engineID, int tyreID, int liveryID)
	{
		// The previous chassis is destroyed before the new one is built.
		Destroy(player.chassis);
		
		// Inventory lists by index: 0 engine, 1 chassis, 2 tire, 3 track, 4 livery, 5 helmet.
		player.chassis = Instantiate(inventory[1].items[chassisID].prefab) as GameObject;
		chassisInit ci = player.chassis.GetComponent<chassisInit>();
		player.engineSP = ci.engineSP;
		player.tireSP = ci.tireSP;
		player.chassis.transform.parent = player.go.transform;
		player.chassis.transform.localPosition = Vector3.zero;
		ci.InitAsPlayerCar();
		player.chassis_stage = chassisID;
		
		// Stages above 4 also store the item's sublevel.
		if (chassisID > 4) player.chassis5_substage = inventory[1].items[chassisID].sublevel;

		// Power is refreshed once right after the chassis stage changes, and again after all parts
		// are set.
		refreshPlayerEnginePower();

		player.controller.setLivery(liveryID);

		ui.setPedalSprite(chassisID);

		//wheels
		player.tyre = Instantiate(inventory[2].items[tyreID].prefab) as GameObject;
		tyreInit ti = player.tyre.GetComponent<tyreInit>();
		player.tyre.transform.parent = player.tireSP;
		player.tyre.transform.localPosition = Vector3.zero;
		player.tyre.transform.localEulerAngles = Vector3.zero;
		ti.InitAsPlayer();
		player.tire_stage = tyreID;
		if (tyreID > 4) player.tire5_substage = inventory[2].items[tyreID].sublevel;
		
		//also initializes as single-player
		player.engine = Instantiate(inventory[0].items[engineID].prefab) as GameObject;
		engineInit ei = player.engine.GetComponent<engineInit>();
		player.engine.transform.parent = player.engineSP;
		player.engine.transform.localPosition = Vector3.zero;
		ei.InitAsPlayer();
		player.engine_stage = engineID;
		if (engineID > 4) player.engine5_substage = inventory[0].items[engineID].sublevel;
	
		refreshPlayerEnginePower();
          ui.refreshHelmets();
          
		// Every part spawn saves, including the garage preview through loadUpgrade.
		savePrefs();
		return true;
	}//end spawnUpgrades_localPlayer

	//--------------------------------------
	private void spawnUpgrades_NPC()
	{
		Destroy(CPUchassis);

		//chassis
		CPUchassis = Instantiate(inventory[1].items[Opponent.chassis].prefab) as GameObject;
	
		chassisInit ci = CPUchassis.GetComponent<chassisInit>();
		Transform CPUengineSP = ci.engineSP;
		Transform CPUtireSP = ci.tireSP;

		CPUchassis.transform.parent = CPUgo.transform;
		// Raised .11 on the CPU body.
		CPUchassis.transform.localPosition = new Vector3(0f, .11f, 0f);
		ci.InitAsOpponentCar();

		//engine
		CPUengine = Instantiate(inventory[0].items[Opponent.engine].prefab) as GameObject;
		CPUengine.transform.parent = CPUengineSP;
		CPUengine.transform.localPosition = Vector3.zero;
		engineInit ei = CPUengine.GetComponent<engineInit>();

		NPCvehicle.flames = ei.flames;
		NPCvehicle.FlamesScale = ei.flames.transform.localScale; 		//for the regular CPU-dragster
		NPCvehicle.initFlameSprites();
		NPCvehicle.flames.transform.localScale = Vector3.zero;

		//wheels
		CPUtire = Instantiate(inventory[2].items[Opponent.tire].prefab) as GameObject;
		tyreInit ti = CPUtire.GetComponent<tyreInit>();
		CPUtire.transform.parent = CPUtireSP;
		CPUtire.transform.localPosition = Vector3.zero;
		CPUtire.transform.localEulerAngles = Vector3.zero;
		ti.InitAsOpponent();

		//assign opponent livery
		string LIVERY = inventory[4].items[Opponent.livery].name;
		Texture LiveryTexture = Resources.Load(LIVERY, typeof(Texture)) as Texture;
		// A missing livery texture is only logged, and the null texture is still assigned.
		if (LiveryTexture == null) { Debug.Log("WARNING opponent livery " + LIVERY + " was not found."); }		//check for null
		Renderer rendererPart = ci.liveryPart.GetComponent<Renderer>();
		Material liveryMaterial = rendererPart.materials[0];
		liveryMaterial.SetTexture("_Decal", LiveryTexture);
		
		//assign opponent helmet
          string HELMET = "HELMET_" + Opponent.helmetID.ToString("00");
          StartCoroutine(NPCvehicle.setHelmet(HELMET));
	}//end spawnUpgrades_NPC

	//--------------------------------------
	private void refreshPlayerEnginePower()
	{
		float baseEnginePower = player.controller.baseEnginePower;
		float enginePowerBonus = inventory[0].items[player.engine_stage].enginePowerBonus;
		float chassisPowerBonus = inventory[1].items[player.chassis_stage].enginePowerBonus;
		float tirePowerBonus = inventory[2].items[player.tire_stage].enginePowerBonus;
		// player.livery is a store slot, mapped through storeLiveries to the inventory index.
		float liveryPowerBonus = inventory[4].items[storeLiveries[player.livery]].enginePowerBonus;
		bool blueprint = blueprintingPurchased[player.engine_stage];
		
		//multiplayer uses its own bonus values
          if (gameMode == gamemode.multiplayer)
          {
               enginePowerBonus = inventory[0].items[player.engine_stage].enginePowerBonusMP;
               chassisPowerBonus = inventory[1].items[player.chassis_stage].enginePowerBonusMP;
               tirePowerBonus = inventory[2].items[player.tire_stage].enginePowerBonusMP;
               liveryPowerBonus = inventory[4].items[storeLiveries[player.livery]].enginePowerBonusMP;
          }

		//final solution makes more upgrades obsolete but also increases the value of some upgrades by removing the synergy bonus
		if (blueprint)
		{
			player.controller.enginePower = getBlueprintingPower();
		}
		else
		{
			player.controller.enginePower = baseEnginePower + enginePowerBonus + chassisPowerBonus + tirePowerBonus + liveryPowerBonus + burnoutgame_engineBonus;
		}
	}//end refreshPlayerEnginePower

	//--------------------------------------
	private void refreshOpponentEnginePower()
	{
		float baseEnginePower = NPCvehicle.baseEnginePower;
		float enginePowerBonusMax = Opponent.enginePowerBonusMax;
		float enginePowerBonusMin = Opponent.enginePowerBonusMin;
		
		// The engine bonus and the reaction time are random again on every refresh, so the same
		// opponent varies from race to race.
		float enginePowerBonus = Random.Range(enginePowerBonusMin, enginePowerBonusMax);

		float reaction_max = Opponent.reaction_max;
		float reaction_min = Opponent.reaction_min;
		
		int raceSeries = player.racingSeries;
		float current_level = level[raceSeries];

		//level cap for difficulty curve bend
		float level_cap = inventory[3].items[raceSeries].difficultyLevelCap - 1;

		//track difficulty modifier
		float trackDifficultyFactor = inventory[3].items[raceSeries].trackDifficultyFactor;
		float trackDifficultyFactor2 = inventory[3].items[raceSeries].trackDifficultyFactor2;		//for 10+ levels we nerf the opponents bonus even more to prevent easy boosts

		//calc track difficulty
		float TrackDifficultyBonus = current_level * trackDifficultyFactor;
		// Past the cap, each extra level uses the second factor. For example, with
		// difficultyLevelCap 10 (level_cap 9) and level 12: 9*factor + 3*factor2.
		if (current_level > level_cap)
		{
			TrackDifficultyBonus = level_cap * trackDifficultyFactor;
			TrackDifficultyBonus += (current_level - level_cap) * trackDifficultyFactor2;
		}


		NPCvehicle.enginePower = baseEnginePower + enginePowerBonus + TrackDifficultyBonus;
		NPCvehicle.reactionTime = Random.Range(reaction_min, reaction_max);
	}//end refreshOpponentEnginePower

	//*************************************************************************************

	//--------------------------------------
	public IEnumerator purchaseBlueprinting()
	{
		int engineLevel = player.engine_stage;
		int price = blueprintingPrice[engineLevel];
		bool canAfford = CanAfford(price);
		bool purchased = blueprintingPurchased[engineLevel];
		string engineName = inventory[0].items[engineLevel].name_content;

		// Returns early if this engine stage already has a blueprint.
		if (purchased) yield break;

		//confirm payment via modal popup
		yield return (StartCoroutine(ui.waitForConfirmation("ENGINE BLUEPRINTING", "Single-use blueprint rebuild for extreme performance", price, canAfford)));
		     
		// 0 means the purchase was cancelled.
		if (ui.purchaseConfirmation == 0) yield break;                                 //don't buy the item upon cancel
                                                                                          
		enableBlueprinting();
		buyAudio.PlayOneShot(buySound);
		deductCredits(price);
		
		savePrefs();
		ui.refreshCredits(credits);

		yield break;
	}//end purchaseBlueprinting

	//--------------------------------------
	private void enableBlueprinting()
	{
		blueprintingPurchased[player.engine_stage] = true;
		ui.refreshBluepritingUI();
		refreshPlayerEnginePower();
	}//end enableBlueprinting

	//--------------------------------------
	private void disableBlueprinting()
	{
		// Called at green in both race modes, so a bought blueprint lasts a single race.
		blueprintingPurchased[player.engine_stage] = false;
	}
	
	//--------------------------------------
	private float getBlueprintingPower()
	{
		float baseEnginePower = player.controller.baseEnginePower;
		// Fixed indices: parts read stage 10 and livery slot 32, so each inventory list must have
		// at least that many entries.
		float enginePowerBonus = inventory[0].items[10].enginePowerBonus;
		float chassisPowerBonus = inventory[1].items[10].enginePowerBonus;
		float tirePowerBonus = inventory[2].items[10].enginePowerBonus;
		float liveryPowerBonus = inventory[4].items[32].enginePowerBonus;

		if (gameMode == gamemode.multiplayer)
		{
			enginePowerBonus = inventory[0].items[10].enginePowerBonusMP;
			chassisPowerBonus = inventory[1].items[10].enginePowerBonusMP;
			tirePowerBonus = inventory[2].items[10].enginePowerBonusMP;
			liveryPowerBonus = inventory[4].items[32].enginePowerBonusMP;
		}

		float blueprintSynergy = 0;

		// The extra .5 applies only when engine, tire and chassis are all at stage 10.
		if (player.engine_stage == 10 && player.tire_stage == 10 && player.chassis_stage == 10)
			blueprintSynergy = .5f;

		return baseEnginePower + enginePowerBonus + chassisPowerBonus + tirePowerBonus + liveryPowerBonus + blueprintSynergy;
	}//end getBlueprintingPower

     //--------------------------------------
     //check if the player has any categories fully unlocked - which would prevent able to buy any livery or helmet
     private bool verifyUpgrades()
     {
          //check engines are Purchased    
          player.engine_stage = verifyUpgrade(0, player.engine_stage);
          player.chassis_stage = verifyUpgrade(1, player.chassis_stage);
          player.tire_stage = verifyUpgrade(2, player.tire_stage);
          
          return true;                
     }//end verifyUpgrades

	//--------------------------------------
	private int verifyUpgrade(int cat, int stage)
	{
		bool foundStage = false;
          
		// stage must be a valid index. Otherwise it searches from index 10 down to the highest
		// purchased stage, and returns 0 if none is purchased.
		if (inventory[cat].items[stage].purchased)
		{
			foundStage = true;
		}
          
		if (foundStage) 
		{
			return stage;
		}
		else
		{
			//look for the highest possible (. e.g. in case of editor manipulations)
			for (int i = 10; i > -1; i--)
               {
                    if (inventory[cat].items[i].purchased)
                    {
                         return i;
                    }          
               }	
		}
          return 0;
	}//end verifyUpgrade

	//*************************************************************************************
	//part-upgrades
	public IEnumerator makePurchase(itemBaseClass sel)
	{
		//guard against giving away upgrades for free
		if (sel.purchased) yield break;
		
		if (!sel.canAfford)
		{
			yield return(StartCoroutine(ui.waitForNotEnoughCreditsPopup()));
			yield break;
		}
		
		Debug.Log("PURCHASE: cat: " + sel.cat + " stage: " + sel.stage + " price: " + sel.price);
		
		buyAudio.PlayOneShot(buySound);
		
		// The category enum value is used as the inventory index.
		inventory[(int)sel.cat].items[sel.stage].purchased = true;
		deductCredits(sel.price);
		
		savePrefs();
		ui.refreshCredits(credits);
	}//end makePurchase

	//--------------------------------------
	public void addCredits(int amount)
	{
		// credits is an ObscuredInt, so += works on the protected value.
		credits += amount;
		ui.refreshCredits(credits);
	}//end addCredits

	//--------------------------------------
	private void deductCredits(int amount)
	{
		credits -= amount;
		ui.refreshCredits(credits);
	}//end deductCredits

	//--------------------------------------
	public int getPrice(itemBaseClass sel)
	{
		return inventory[(int)sel.cat].items[sel.stage].price;
	}//end getPrice

	//--------------------------------------
	public bool isPurchased(itemBaseClass sel)
	{
		return inventory[(int)sel.cat].items[sel.stage].purchased;
	}//end isPurchased

	//--------------------------------------
	public bool CanAfford(int cost)
	{
		return (int)credits >= cost;
	}//end CanAfford

	//--------------------------------------
	public void buyLivery(int liveryID)
	{
		itemBaseClass tmp = new itemBaseClass();

		tmp.stage = liveryID;
		tmp.cat = itemCategory.livery;
		tmp.price = getPrice(tmp);
		tmp.canAfford = CanAfford(tmp.price);
		tmp.purchased = inventory[4].items[tmp.stage].purchased;
		StartCoroutine(makePurchase(tmp));

		player.livery = System.Array.IndexOf(storeLiveries, liveryID);		// a store slot, as everywhere else
	}//end buyLivery

	//--------------------------------------
	public void buyHelmet(int helmetID)
	{
		itemBaseClass tmp = new itemBaseClass();

		tmp.stage = helmetID;
		tmp.cat = itemCategory.helmet;
		tmp.price = getPrice(tmp);
		tmp.canAfford = CanAfford(tmp.price);
		tmp.purchased = inventory[5].items[tmp.stage].purchased;
		StartCoroutine(makePurchase(tmp));

		player.helmetID = helmetID;
		ui.refreshHelmetUI();
	}//end buyHelmet

	//--------------------------------------
	public void deactiveTutorials()
	{
		tutorial = false;
		hide(ui.tutorial);
		hide(ui.tutorialB);
	}//end deactiveTutorials

	//--------------------------------------
	public float getGrip()
	{
		float ret = 0f;
		ret += inventory[0].items[player.engine_stage].grip;
		ret += inventory[2].items[player.tire_stage].grip;	
		ret += inventory[1].items[player.chassis_stage].grip;
		return ret;
	}//end getGrip

	//--------------------------------------
	public float getPower()
	{
		float ret = 0f;

		ret += inventory[0].items[player.engine_stage].power;
		ret += inventory[2].items[player.tire_stage].power;
		ret += inventory[1].items[player.chassis_stage].power;

		return ret;
	}//end getPower

	//--------------------------------------
	public float getWeight()
	{
		float ret = 0f;
		ret += inventory[0].items[player.engine_stage].weightReduction;
		ret += inventory[2].items[player.tire_stage].weightReduction;
		ret += inventory[1].items[player.chassis_stage].weightReduction;
		ret += inventory[4].items[storeLiveries[player.livery]].weightReduction;

		return ret;
	}//end getWeight

	//--------------------------------------
	public int getLiveryID()
	{
		return storeLiveries[player.livery];
	}//end getLivery

	//*************************************************************************************
	private void hide(GameObject go)
	{
		NGUITools.SetActive(go, false);
	}//end hide

	//--------------------------------------
	private void show(GameObject go)
	{
		NGUITools.SetActive(go, true);
	}//end show

	//--------------------------------------
	//get the next opponent-dragster in the series
	private opponent getOpponent()
	{
		// The integer Random.Range excludes its upper bound, so this gives opponents 0 to 6.
		OpponentNum = Random.Range(0, 7);
		
		return inventory[3].items[player.racingSeries].opponents[OpponentNum];
	}//end getOpponent

	//--------------------------------------
	//sets the player-dragsters left/right lane accordingly
	private void setLane(int laneID)
	{
		if (laneID == 1) setLaneLeft();
		else setLaneRight();
	}//end setLane

	//--------------------------------------
	//set the player's car to the left lane
	public void setLaneLeft()
	{
		player.lane = 1;
	}//end setLaneLeft

	//--------------------------------------
	//set the player's car to the right lane
	public void setLaneRight()
	{
		player.lane = 2;
	}//end setLaneRight

	//--------------------------------------
	//returns the opponent's lane
	public int getOpponentLane()
	{
		// Lane 1 is the default. A lane other than 1 or 2 leaves the opponent in lane 1.
		int opponentLane = 1;	//default left lane
		
		if (gameMode == gamemode.singleplayer)
		{
			if (player.lane == 1) opponentLane = 2;
			if (player.lane == 2) opponentLane = 1;
		}
		else
		{
			if (player.laneMP == 1) opponentLane = 2;
			if (player.laneMP == 2) opponentLane = 1;
		}
		
		return opponentLane;
	}//end getOpponentLane

	//--------------------------------------
	//returns the player's car lane
	public int getPlayerLane()
	{
		int playerLane = 1;
		
		// Multiplayer uses laneMP, the lane agreed at race setup.
		if (gameMode == gamemode.singleplayer) playerLane = player.lane;
		else playerLane = player.laneMP;
		
		return playerLane;
	}//end getPlayerLane

	//--------------------------------------
	//returns the index of the highest purchased track
	public int getBestTrackUnlocked()
	{
	     // Returns the last purchased index, and 0 if no track is purchased.
	     int bestTrack = 0;
			for (int i = 0; i < inventory[3].items.Length; i++)
			{
			     if (inventory[3].items[i].purchased == true) 
			          bestTrack = i;
			}

		return bestTrack;
	}//end getBestTrackUnlocked


	//*************************************************************************************
	//remove the track
	public void despawnTrack()
	{
		Destroy(track);
	}//end removeTrack

	//--------------------------------------
	//spawn the track that corresponds to the track-ID, and passes indirect param to lightTree
	public void respawnTrack(int trackID)
	{
		Destroy(track);
		track = (GameObject)Instantiate(inventory[3].items[trackID].prefab);
		// The track ID also sets the racing series.
		player.racingSeries = trackID;
		
		// Posted by SendMessage with camMode as the single argument.
		lightTree.SendMessage("setPosition", camMode);		//passing a variable is unsupported
	}//end spawnTrack
	
	//*************************************************************************************
	private bool retrievePrefs()
	{
          PrefsManager.load();
		return true;
	}//end retrievePrefs
	
	//--------------------------------------
	public void savePrefs()
	{
          PrefsManager.save();
	}//end savePrefs

	//*************************************************************************************
	public prefsManager PrefsManager;

}//end gameManager
