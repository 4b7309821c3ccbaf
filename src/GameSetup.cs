/*
 * Builds in code the scenes, prefabs and game data that scene files would otherwise hold. Install
 * reads the embedded game-data JSON and registers it as the "gamedata" asset. It also registers
 * the dragster prefabs and scene builders, and keeps the CPU, track and part prefabs in static
 * fields. When scene 1 loads, BuildMain parses that asset into the Database and GameManager
 * components. It then wires in the references JSON cannot hold (those kept prefabs, sibling
 * components) and builds the UI and camera rig. BuildMain reads the static fields, so Install must
 * run before scene 1 is built; the remaining helpers only create GameObjects, add components and
 * wire UIButtonMessage handlers by name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// The game's start: registers with the engine the scenes, prefabs and game data that the scene
/// files would hold, built out of the game's own scripts with their inspector values.
/// The host and the tests call Engine.Reset(); GameSetup.Install(); Application.LoadLevel(0).
/// </summary>
public static class GameSetup
{
	/// <summary>
	/// Indexed [category][stage]: category 0 engine, 1 chassis, 2 tire, the same order as
	/// itemCategory, so BuildMain can copy parts[c][s] straight into inventory[c].items[s].
	/// </summary>
	static GameObject[][] parts;	// engine, chassis and tire prefabs, by stage
	static GameObject[] tracks;
	static GameObject cpuPrefab;

	/// <summary>
	/// The dragsters are registered by name with a builder for each variant. The CPU, track and
	/// part prefabs come back from Engine.CreatePrefab and are kept, because BuildMain assigns them
	/// directly.
	/// </summary>
	public static void Install()
	{
		string json;
		// The JSON travels inside the assembly as a manifest resource. BuildMain later reads it
		// back through Resources.Load under the name registered here.
		using (Stream s = typeof(GameSetup).Assembly.GetManifestResourceStream("Resources/gamedata.json"))
		using (StreamReader r = new StreamReader(s)) json = r.ReadToEnd();
		Engine.RegisterAsset("gamedata", new TextAsset(json));

		Engine.RegisterPrefab("dragster_singleplayer", () => Dragster(false));
		Engine.RegisterPrefab("dragster_multiplayer", () => Dragster(true));
		cpuPrefab = Engine.CreatePrefab("CPU dragster", CpuDragster);
		tracks = new GameObject[4];
		// Copying i into n gives each lambda its own value. A lambda capturing the shared loop
		// variable would see 4 (tracks.Length) by the time it runs. The names come out as track00
		// to track03.
		for (int i = 0; i < tracks.Length; i++) { int n = i; tracks[i] = Engine.CreatePrefab("track" + n.ToString("00"), () => Track(n)); }
		parts = new GameObject[3][];
		// Three categories, eleven stages each. Any JSON category with more than 11 items would
		// overrun parts in BuildMain.
		for (int c = 0; c < 3; c++) parts[c] = new GameObject[11];
		for (int i = 0; i < 11; i++)
		{
			// Same per-iteration copy as for the tracks, so stage 7 builds "engine07", "chassis07"
			// and "tires07".
			int s = i;
			parts[0][s] = Engine.CreatePrefab("engine" + s.ToString("00"), () => EnginePart(s));
			parts[1][s] = Engine.CreatePrefab("chassis" + s.ToString("00"), () => ChassisPart(s));
			parts[2][s] = Engine.CreatePrefab("tires" + s.ToString("00"), () => TirePart(s));
		}

		// Scenes 2 and 3 build nothing, so loading them only changes the scene index.
		Engine.RegisterScene(0, "loader", BuildLoader);
		Engine.RegisterScene(1, "main", BuildMain);
		Engine.RegisterScene(2, "menu", () => { });
		Engine.RegisterScene(3, "game", () => { });	// the matchmaker starts the race when it loads
	}

	//======================== S C E N E S ==============================

	static void BuildLoader()
	{
		// The loader scene is a single panel carrying UIGameLoader, pointed at that panel, plus a
		// LOADING label.
		GameObject go = new GameObject("loader");
		UIPanel panel = go.AddComponent<UIPanel>();
		go.AddComponent<UIGameLoader>().panel = panel;
		Label("loaderLabel", go.transform, "LOADING");
	}

	static void BuildMain()
	{
		// The JSON must have top-level "Database" and "GameManager" objects. Each is turned back
		// into a string and overwritten onto the matching component's serialized fields.
		JObject data = JObject.Parse(Resources.Load<TextAsset>("gamedata").text);

		// Database.Awake sets Database.Instance and marks the object DontDestroyOnLoad, so this
		// object serves as the shared instance from here on.
		Database db = new GameObject("Database").AddComponent<Database>();
		JsonUtility.FromJsonOverwrite(data["Database"].ToString(), db);

		GameObject gmGo = new GameObject("GameManager");
		GameManager m = gmGo.AddComponent<GameManager>();
		prefsManager prefs = gmGo.AddComponent<prefsManager>();
		matchmaker mm = gmGo.AddComponent<matchmaker>();
		// The GameManager object gets a fixed network view id of 1.
		gmGo.AddComponent<PhotonView>().viewID = 1;
		// All components are added before the overwrite, so the JSON only fills fields. Among them
		// is inventory, which every step below depends on.
		JsonUtility.FromJsonOverwrite(data["GameManager"].ToString(), m);

		// the references the game data can't hold
		for (int c = 0; c < 3; c++)
			for (int s = 0; s < m.inventory[c].items.Length; s++) m.inventory[c].items[s].prefab = parts[c][s];
		// The track list may hold at most four items, since tracks has four entries. Item t gets
		// the prefab named track0t.
		for (int t = 0; t < m.inventory[3].items.Length; t++) m.inventory[3].items[t].prefab = tracks[t];
		m.CPUprefab = cpuPrefab;
		// Three empty slots, matching the three spawn points each track prefab lays out.
		m.spawnPoint = new Transform[3];
		m.mipMaps = new Material[0];
		m.Matchmaker = mm;
		m.PrefsManager = prefs;
		// GameManager and prefsManager each now hold a reference to the other.
		prefs.m = m;

		// This must follow the JSON overwrite, because the UI sizes the track buttons and stat
		// bars from m.inventory and labels the credit packs from db.purchases.
		UIManager ui = BuildUI(m, mm, db);
		m.ui = ui;

		camController cam = BuildCameras();
		// One camController is shared by GameManager and UIManager.
		m.cam = ui.cam = cam;
		// This is the CAM_SmoothFollow that BuildCameras adds to driving camera 0.
		m.cam00controller = cam.drivingCameras[0].GetComponent<CAM_SmoothFollow>();
	}

	static camController BuildCameras()
	{
		// Every camera is a child of this rig, so the dontThisDestroyOnLoad on the rig covers them
		// all; their positions below are local to the rig.
		GameObject rig = new GameObject("Cameras");
		camController cam = rig.AddComponent<camController>();
		rig.AddComponent<dontThisDestroyOnLoad>();
		Transform t = rig.transform;
		cam.mainMenuCamera = Cam("mainMenuCamera", t, 6, 2, -7);
		cam.storeCameras = new Camera[6];
		// The six store cameras step along z from -4 to 1, one metre apart, at x 5 and height 1.5.
		for (int i = 0; i < 6; i++) cam.storeCameras[i] = Cam("storeCamera" + i, t, 5, 1.5f, -4 + i);
		cam.drivingCameras = new Camera[3];
		cam.drivingCameras[0] = Cam("drivingCamera0", t, 0, 3, -10);
		cam.drivingCameras[0].gameObject.AddComponent<CAM_SmoothFollow>();
		cam.drivingCameras[1] = Cam("drivingCamera1", t, 0, 6, -15);
		cam.drivingCameras[2] = Cam("drivingCamera2", t, 10, 2, 20);
		cam.multiplayerCamera = Cam("multiplayerCamera", t, 0, 5, -12);
		// The camera sits at (0, 5, -12) before CAM_Multiplayer is added. That is the local
		// position its Awake can record and setStationary restores.
		cam.multiplayerCam = cam.multiplayerCamera.gameObject.AddComponent<CAM_Multiplayer>();
		return cam;
	}

	//======================== U S E R   I N T E R F A C E ==============================

	static UIManager BuildUI(GameManager m, matchmaker mm, Database db)
	{
		// The UI root also carries UIResizePerDevice; every screen below is its child.
		GameObject rootGo = new GameObject("UIManager");
		UIManager ui = rootGo.AddComponent<UIManager>();
		rootGo.AddComponent<UIResizePerDevice>();
		Transform root = rootGo.transform;
		// Each screen adds its own credit label; the main menu also adds the one name label. Both
		// lists become UIManager arrays at the end.
		List<UILabel> credits = new List<UILabel>(), names = new List<UILabel>();
		ui.Matchmaker = mm;
		ui.scoreboard_reaction = new UILabel[2];	// filled by each track's trackInit
		ui.statbar_inactive = new Color(0.3f, 0.3f, 0.3f);
		ui.statbar_active = Color.white;
		ui.statbar_active_blue = new Color(0.3f, 0.6f, 1f);
		ui.statbar_improvement = Color.green;
		ui.pedals_up = new string[6];
		ui.pedals_down = new string[6];
		// Sprite names run pedal0_up / pedal0_down to pedal5_up / pedal5_down.
		for (int i = 0; i < 6; i++) { ui.pedals_up[i] = "pedal" + i + "_up"; ui.pedals_down[i] = "pedal" + i + "_down"; }

		// screens, in drawing order (each a panel; the scripts hide what starts hidden)
		ui.storeBG = Panel("storeBG", root, false);
		// The store backdrop is the only screen built inactive here; the rest start active.
		ui.storeBG.AddComponent<UISprite>();
		// Screen<T> creates an active panel and attaches the screen's script to it.
		ui.mainmenu = Screen<UIMainMenu>("mainmenu", root);
		ui.tracksMenu = Screen<UITracksMenu>("tracksMenu", root);
		ui.upgradesMenu = Screen<UIUpgradeMenu>("upgradesMenu", root);
		ui.storeMenu = Screen<UIStoreMenu>("storeMenu", root);
		ui.PaintMenu = Screen<UIPaintMenu>("PaintMenu", root);
		ui.helmetsMenu = Screen<UIHelmetsMenu>("helmetsMenu", root);
		ui.optionsMenu = Screen<UIOptionsMenu>("optionsMenu", root);
		ui.HUDmenu = Screen<UIHUD>("HUDmenu", root);
		ui.raceinfoPanel = Panel("raceinfoPanel", root);
		ui.HUDmessages = Panel("HUDmessages", root);
		ui.buyCashMenu = Screen<UIBuyCash>("buyCashMenu", root);
		ui.confirmPurchasePopup = Screen<UIConfirmPurchasePopup>("confirmPurchasePopup", root);
		ui.notEnoughCreditsPopup = Screen<UINotEnoughCreditsPopup>("notEnoughCreditsPopup", root);
		ui.androidQuitPopup = Screen<UIAndroidQuitPopup>("androidQuitPopup", root);
		ui.loading = Panel("loading", root);

		// main menu
		UIMainMenu menu = ui.mainmenu;
		Transform t = menu.transform;
		menu.Matchmaker = mm;
		credits.Add(Label("creditLabel0", t, ""));
		names.Add(Label("creditLabelName0", t, ""));
		// Button names the object after its handler, so tapping "raceBTN" sends the message
		// "raceBTN" to the main menu script.
		Button("raceBTN", t, menu, "raceBTN");
		GameObject raceType = Obj("raceTypePopup", t);
		// The race-type popup's scale tween and background colour tween each last 0.2 s and start
		// disabled.
		menu.raceType_box = Tween<TweenScale>(raceType, 0.2f);
		menu.raceType_bg = Tween<TweenColor>(Sprite("raceTypeBG", raceType.transform).gameObject, 0.2f);
		Button("singleplayerGameBTN", raceType.transform, menu, "singleplayerGameBTN");
		Button("multiplayerGameBTN", raceType.transform, menu, "multiplayerGameBTN");
		// The screen name comes first in the object name because several screens share handler
		// names such as Open, Close and OnBackBtn. The message sent is still just "Open".
		Button("upgradesMenu.Open", t, ui.upgradesMenu, "Open");
		Button("storeBTN", t, menu, "storeBTN");
		Button("optionsBTN", t, menu, "optionsBTN");
		Button("leaderboardBTN", t, menu, "leaderboardBTN");
		Button("dollarBTN", t, ui, "dollarBTN");
		ui.creditsAnim_panel_mainMenu = CreditsAnim("creditsAnimMainMenu", t, out ui.creditsAnim_label_mainMenu);

		// tracks menu
		UITracksMenu tracksMenu = ui.tracksMenu;
		t = tracksMenu.transform;
		credits.Add(Label("creditLabel1", t, ""));
		// One button per track item. i = 0 gives handler and object "track01BTN"; i = 3 gives
		// "track04BTN".
		tracksMenu.trackButtons = new UITrackButton[m.inventory[3].items.Length];
		for (int i = 0; i < tracksMenu.trackButtons.Length; i++)
		{
			string handler = "track0" + (i + 1) + "BTN";
			GameObject b = Button(handler, t, tracksMenu, handler);
			UITrackButton tb = tracksMenu.trackButtons[i] = b.AddComponent<UITrackButton>();
			// The track name label shows the item's name_title from the JSON.
			Label("trackName" + i, b.transform, m.inventory[3].items[i].name_title);
			tb.lockSprite = Sprite("trackLock" + i, b.transform);
			tb.tapToRace = Label("tapToRace" + i, b.transform, "TAP TO RACE");
			tb.creditIcon = Sprite("trackCreditIcon" + i, b.transform);
			tb.credits = Label("trackCredits" + i, b.transform, "");
			tb.toUnlock = Label("toUnlock" + i, b.transform, "");
		}
		// LaneButton also creates the child label, named by replacing BTN: "leftLaneLabel",
		// "rightLaneLabel".
		tracksMenu.leftLaneBtn = LaneButton("leftLaneBTN", t, tracksMenu, "LEFT LANE");
		tracksMenu.rightLaneBtn = LaneButton("rightLaneBTN", t, tracksMenu, "RIGHT LANE");
		tracksMenu.trackMenuHint = Label("trackMenuHint", t, "WIN A FINAL TO LEVEL UP AND UNLOCK THE NEXT TRACK");
		Button("backBTN", t, tracksMenu, "backBTN");

		// upgrade garage
		t = ui.upgradesMenu.transform;
		credits.Add(Label("creditLabel2", t, ""));
		ui.engineButton = CategoryButton("engineBTN", t, ui);
		ui.tireButton = CategoryButton("tireBTN", t, ui);
		ui.chassisButton = CategoryButton("chassisBTN", t, ui);
		ui.stageButtons = new UIStageButton[6];
		// Buttons level0BTN to level5BTN each send their own name to UIManager. Only the last,
		// index 5, gets the NEXT STAGE label.
		for (int i = 0; i < 6; i++) ui.stageButtons[i] = StageButton(Button("level" + i + "BTN", t, ui, "level" + i + "BTN"), "stage" + i, i == 5);
		Button("buyBTN", t, ui, "buyBTN");
		ui.name_title = Label("nameTitle", t, "");
		ui.name_content = Label("nameContent", t, "");
		ui.info01_title = Label("info01Title", t, "");
		ui.info01_content = Label("info01Content", t, "");
		ui.info02_title = Label("info02Title", t, "");
		ui.info02_content = Label("info02Content", t, "");
		// each bar one segment per stat point, two spare (the blueprint marks one past the value)
		ui.statbar_grip = StatBar("statbarGrip", t, MaxStat(m, x => x.grip));
		ui.statbar_power = StatBar("statbarPower", t, MaxStat(m, x => x.power));
		ui.statbar_weight = StatBar("statbarWeight", t, MaxStat(m, x => x.weightReduction));
		Button("upgradesMenu.Close", t, ui.upgradesMenu, "Close");

		// store, paint shop, helmets
		t = ui.storeMenu.transform;
		credits.Add(Label("creditLabel3", t, ""));
		Button("OnPaintBtn", t, ui.storeMenu, "OnPaintBtn");
		Button("OnHelmetsBtn", t, ui.storeMenu, "OnHelmetsBtn");
		Button("storeMenu.OnBackBtn", t, ui.storeMenu, "OnBackBtn");

		t = ui.PaintMenu.transform;
		credits.Add(Label("creditLabel4", t, ""));
		Button("liveryPrevBTN", t, ui, "liveryPrevBTN");
		Button("liveryNextBTN", t, ui, "liveryNextBTN");
		// The livery price block uses the stage-button layout on a plain object: it has no
		// collider and sends no message.
		ui.liveryPrice = StageButton(Obj("liveryPrice", t), "liveryPrice", false);
		ui.liveryDescription = Label("liveryDescription", t, "");
		ui.liveryAeroCoatingSprite = Sprite("liveryAeroCoatingSprite", t).gameObject;
		ui.liveryBuyBtn = Button("buyLiveryBTN", t, ui, "buyLiveryBTN");
		Button("PaintMenu.OnBackBtn", t, ui.PaintMenu, "OnBackBtn");

		t = ui.helmetsMenu.transform;
		credits.Add(Label("creditLabel5", t, ""));
		Button("helmetPrevBTN", t, ui, "helmetPrevBTN");
		Button("helmetNextBTN", t, ui, "helmetNextBTN");
		ui.helmetStoreMenu = Sprite("helmetStoreMenu", t);
		ui.helmetPrice = StageButton(Obj("helmetPrice", t), "helmetPrice", false);
		ui.helmetDescription = Label("helmetDescription", t, "");
		ui.helmetBuyBtn = Button("buyHelmetBTN", t, ui, "buyHelmetBTN");
		Button("helmetsMenu.OnBackBtn", t, ui.helmetsMenu, "OnBackBtn");
		// Atlas 0 holds sprites "00" to "19", atlas 1 holds "20" to "36"; Math.Min caps the second
		// at 37 names in total.
		ui.helmetAtlases = new UIAtlas[2];
		for (int a = 0; a < 2; a++)
		{
			ui.helmetAtlases[a] = Obj("helmetAtlas" + a, root).AddComponent<UIAtlas>();
			for (int i = a * 20; i < Math.Min(37, a * 20 + 20); i++) ui.helmetAtlases[a].spriteList.Add(new UIAtlas.Sprite { name = i.ToString("00") });
		}

		// options: checkbox order 0 game center, 1 tutorial, 2 sound, 3 tilt steering
		t = ui.optionsMenu.transform;
		// These indexes are fixed: the first three checkboxes send their object name to UIManager,
		// and so does OnTiltSteeringCheckbox.
		ui.checkboxes = new UICheckbox[] { Checkbox("gamecenterCHECKBOX", t, ui), Checkbox("helpCHECKBOX", t, ui),
			Checkbox("soundCHECKBOX", t, ui), Checkbox("OnTiltSteeringCheckbox", t, ui) };
		Button("OnSensitivityMinus", t, ui.optionsMenu, "OnSensitivityMinus");
		ui.optionsMenu.sensitivityLabel = Label("sensitivityLabel", t, "");
		Button("OnSensitivityPlus", t, ui.optionsMenu, "OnSensitivityPlus");
		Button("optionsMenu.OnBackBtn", t, ui.optionsMenu, "OnBackBtn");

		// BuildHUD adds creditLabel7 to credits before the buy-credits screen below adds
		// creditLabel6.
		BuildHUD(ui, credits);
		BuildRaceInfo(ui);

		// multiplayer messages
		t = ui.HUDmessages.transform;
		ui.playerCount = Label("playerCount", t, "");
		ui.feedback = Sprite("feedback", t).gameObject;
		ui.feedbackLabel = Label("feedbackLabel", t, "");

		// tutorial pages, over the HUD: each tap shows the next, the last closes them (all start hidden)
		GameObject tutorials = Panel("tutorialPanel", ui.HUDmenu.transform);
		string[] help = { "HOLD THE PEDAL FOR A BURNOUT, THEN LET GO: THE CARS ROLL INTO THE STAGING BEAMS",
			"WAIT FOR THE GREEN LIGHT, THEN HIT THE PEDAL. GO EARLY AND YOU ARE REDLIGHTED",
			"STEER STRAIGHT: CROSSING THE CENTRE LINE DISQUALIFIES YOU. WIN 4 ROUNDS TO LEVEL UP" };
		GameObject[] pages = new GameObject[help.Length];
		for (int i = 0; i < help.Length; i++)
		{
			pages[i] = Label("tutorialPage" + (i + 1), tutorials.transform, help[i]).gameObject;
			// The collider makes each page tappable; tutorialController on the page handles the
			// tap.
			pages[i].AddComponent<BoxCollider>();
		}
		// Wiring happens in a second loop because page i needs page i+1 to exist already. The last
		// page's nextTutorial is null.
		for (int i = 0; i < help.Length; i++)
		{
			pages[i].AddComponent<tutorialController>().nextTutorial = i + 1 < help.Length ? pages[i + 1] : null;
			pages[i].SetActive(false);
		}
		// tutorial holds the first page and tutorialB the last; with three pages those are pages 1
		// and 3.
		ui.tutorial = pages[0];
		ui.tutorialB = pages[help.Length - 1];

		// buy credits
		UIBuyCash cash = ui.buyCashMenu;
		t = cash.transform;
		credits.Add(Label("creditLabel6", t, ""));
		// Items 0 to 3 send onItem00 to onItem03; item 4 sends OnUnlockEverythingBtn. db.purchases
		// must have at least four entries for the credit labels.
		cash.items = new UIIAPitem[5];
		for (int i = 0; i < 5; i++)
		{
			string handler = i < 4 ? "onItem0" + i : "OnUnlockEverythingBtn";
			GameObject b = Button(handler, t, cash, handler);
			UIIAPitem item = cash.items[i] = b.AddComponent<UIIAPitem>();
			item.button = b.AddComponent<UIButton>();
			// "N0" formats with group separators and no decimals, so a pack of 5000 credits reads
			// "5,000 CREDITS" in an English culture.
			Label("IAPname" + i, b.transform, i < 4 ? db.purchases[i].credits.ToString("N0") + " CREDITS" : "UNLOCK EVERYTHING");
			item.priceLabel = Label("IAPprice" + i, b.transform, "");
		}
		GameObject restore = Obj("restorePurchasesButton", t);	// switched off on Android: no collider
		cash.restorePurchasesButton = restore.AddComponent<UIButton>();
		cash.restorePurchasesLabels = Label("restorePurchasesLabel", restore.transform, "RESTORE PURCHASES").gameObject;
		Button("buyCashMenu.OnBackBtn", t, cash, "OnBackBtn");
		// The processing popup sits inside the buy-credits screen. It is hidden only after its
		// labels and close button are built.
		UIprocessingPurchasePopup processing = cash.processingPopup = Screen<UIprocessingPurchasePopup>("processingPopup", t);
		processing.connectingLabel = Label("connectingLabel", processing.transform, "CONNECTING");
		processing.failedLabel = Label("failedLabel", processing.transform, "PAYMENT FAILED");
		processing.messageLabel = Label("processingMessage", processing.transform, "");
		processing.closeBtn = Button("OnCloseBtn", processing.transform, processing, "OnCloseBtn");
		processing.gameObject.SetActive(false);

		// confirm purchase popup (its buttons also close it, as the inspector listeners did)
		t = ui.confirmPurchasePopup.transform;
		// The confirmation backdrop fades from clear to 60 % black in 0.2 s, and the box scales up
		// from 0.8.
		ui.confirmation_bg = ColorTween(Sprite("confirmationBG", t).gameObject, 0.2f, Color.clear, new Color(0, 0, 0, 0.6f));
		GameObject box = Obj("confirmationBox", t);
		ui.confirmation_box = Tween<TweenScale>(box, 0.2f);
		ui.confirmation_box.from = Vector3.one * 0.8f;
		ui.confirmation_textline = new UILabel[3];
		for (int i = 0; i < 3; i++) ui.confirmation_textline[i] = Label("confirmationLine" + i, box.transform, "");
		// The OK button carries two UIButtonMessage components: confirmationBuy goes to UIManager
		// and Close goes to the popup script.
		GameObject ok = Button("confirmationBuy", box.transform, ui, "confirmationBuy");
		Message(ok, ui.confirmPurchasePopup, "Close");
		ui.confirmation_okbtn = ok.AddComponent<UIButton>();
		ui.confirmation_okbtnlabel = Label("confirmationBuyLabel", ok.transform, "BUY");
		Message(Button("confirmationCancel", box.transform, ui, "confirmationCancel"), ui.confirmPurchasePopup, "Close");

		// not enough credits popup
		t = ui.notEnoughCreditsPopup.transform;
		ui.notEnoughCredits_bg = ColorTween(Sprite("notEnoughCreditsBG", t).gameObject, 0.2f, Color.clear, new Color(0, 0, 0, 0.6f));
		box = Obj("notEnoughCreditsBox", t);
		ui.notEnoughCredits_box = Tween<TweenScale>(box, 0.2f);
		ui.notEnoughCredits_box.from = Vector3.one * 0.8f;
		Label("notEnoughCreditsLabel", box.transform, "NOT ENOUGH CREDITS");
		Message(Button("notEnoughCredits_cancel", box.transform, ui, "notEnoughCredits_cancel"), ui.notEnoughCreditsPopup, "Close");
		Message(Button("notEnoughCredits_buy", box.transform, ui, "notEnoughCredits_buy"), ui.notEnoughCreditsPopup, "Close");

		// quit popup
		t = ui.androidQuitPopup.transform;
		Label("quitLabel", t, "QUIT THE GAME?");
		Button("OnYesBtn", t, ui.androidQuitPopup, "OnYesBtn");
		Button("OnNoBtn", t, ui.androidQuitPopup, "OnNoBtn");

		// loading splash: its tweens receive "Play"
		t = ui.loading.transform;
		// The loading label fades from transparent to opaque white, and the icon scales up from
		// half size.
		ColorTween(Label("loadingLabel", t, "LOADING...").gameObject, 0.2f, new Color(1, 1, 1, 0), Color.white);
		Tween<TweenScale>(Sprite("loadingIcon", t).gameObject, 0.2f).from = Vector3.one * 0.5f;
		ui.loading.SetActive(false);

		// Array order follows build order: creditLabel0 to 5, then 7 from the HUD, then 6 from the
		// buy-credits screen.
		ui.creditLabels = credits.ToArray();
		ui.creditLabelNames = names.ToArray();
		return ui;
	}

	// the in-race overlay: top info bar, buttons, pause menu, steering, pedal, burnout bar
	static void BuildHUD(UIManager ui, List<UILabel> credits)
	{
		UIHUD hud = ui.HUDmenu;
		Transform t = hud.transform;
		// Labels 0 to 3 sit directly on the HUD. Labels 4 to 7, with the prize icon, sit under
		// topinfopanellower, so hiding that object hides them all.
		ui.topinfopanel = new UILabel[8];
		for (int i = 0; i < 4; i++) ui.topinfopanel[i] = Label("topinfopanel" + i, t, "");
		ui.topinfopanellower = Obj("topinfopanellower", t);
		for (int i = 4; i < 8; i++) ui.topinfopanel[i] = Label("topinfopanel" + i, ui.topinfopanellower.transform, "");
		ui.topPrizeCreditsIcon = Sprite("topPrizeCreditsIcon", ui.topinfopanellower.transform).gameObject;
		ui.disqualifiedPopup = Obj("disqualifiedPopup", t);
		ui.disqualifiedLabel = Label("disqualifiedLabel", ui.disqualifiedPopup.transform, "");
		credits.Add(Label("creditLabel7", t, ""));

		Button("OnPauseBtn", t, hud, "OnPauseBtn");
		// Only the collider of the camera button is kept; Button always gives it a BoxCollider.
		ui.camButton = Button("cameraBTN", t, ui, "cameraBTN").GetComponent<Collider>();
		Button("restartBTN", t, ui, "restartBTN");
		Button("upgradesHUDBTN", t, ui, "upgradesHUDBTN");

		hud.androidPauseMenu = Obj("androidPauseMenu", t);
		Transform p = hud.androidPauseMenu.transform;
		hud.androidPauseMenuLabel = Label("androidPauseMenuLabel", p, "PAUSED");
		Button("OnResumeBtn", p, hud, "OnResumeBtn");
		Button("OnExitBtn", p, hud, "OnExitBtn");

		hud.touchSteeringButtons = Obj("touchSteeringButtons", t);
		// Each steering button sends one handler on press and another on release, so steering
		// lasts as long as the touch.
		PressButton("touchSteerLeft", hud.touchSteeringButtons.transform, hud, "OnTouchSteerLeftPress", "OnTouchSteerLeftRelease");
		PressButton("touchSteerRight", hud.touchSteeringButtons.transform, hud, "OnTouchSteerRightPress", "OnTouchSteerRightRelease");

		ui.HUDInputControls = Obj("HUDInputControls", t);
		// The handler names accelPRESS and accellRELEASE are used exactly as spelled. The pedal's
		// UIImageButton targets a UISprite on the same object.
		GameObject pedal = PressButton("accelPedal", ui.HUDInputControls.transform, ui, "accellPRESS", "accellRELEASE");
		ui.accelPedal = pedal.AddComponent<UIImageButton>();
		ui.accelPedal.target = pedal.AddComponent<UISprite>();

		// The burnout bar script gets the indicator, the slider transform, the percent and
		// tire-temp labels, and four marker transforms.
		UIburnoutBar bar = ui.burnoutBarController = Obj("burnoutBar", t).AddComponent<UIburnoutBar>();
		Transform b = bar.transform;
		bar.indicator = Sprite("burnoutIndicator", b).transform;
		GameObject slider = Obj("burnoutSlider", b);
		bar.bar = slider.transform;
		ui.burnoutBarSlider = slider.AddComponent<UISlider>();
		ui.burnoutPercent = Label("burnoutPercent", b, "");
		bar.percent = ui.burnoutPercent.transform;
		bar.tiretemp = Label("burnoutTireTemp", b, "TIRE TEMP").transform;
		// The 0, 50, 100 and 125 markers are all created at the bar's local origin.
		bar.percent0 = Obj("burnoutMark0", b).transform;
		bar.percent50 = Obj("burnoutMark50", b).transform;
		bar.percent100 = Obj("burnoutMark100", b).transform;
		bar.percent125 = Obj("burnoutMark125", b).transform;

		ui.creditsAnim_panel_raceLower = CreditsAnim("creditsAnimRaceLower", t, out ui.creditsAnim_label_raceLower);
	}

	// the board before and after a race: both drivers' columns, tap to continue, blueprinting,
	// multiplayer accept / reject / join, hints
	static void BuildRaceInfo(UIManager ui)
	{
		Transform t = ui.raceinfoPanel.transform;
		// The blackout fades from 80 % black to clear over 0.5 s.
		ui.blackout = Sprite("blackout", t);
		ColorTween(ui.blackout.gameObject, 0.5f, new Color(0, 0, 0, 0.8f), Color.clear);
		ui.raceInfoUPPER = Labels("raceInfoUPPER", t, 2);
		ui.helmetLeft = Sprite("helmetLeft", t);
		ui.raceInfoCPU = Labels("raceInfoCPU", t, 5);		// the left column
		ui.raceInfoCENTRE = Labels("raceInfoCENTRE", t, 5);
		// Row 0 of the centre column is the DRIVER heading, so RT, ET and MPH sit on rows 1 to 3.
		ui.raceInfoCENTRE[0].text = "DRIVER";
		ui.raceInfoPLAYER = Labels("raceInfoPLAYER", t, 5);	// the right column
		ui.helmetRight = Sprite("helmetRight", t);
		// record pulses: 0 RT, 1 ET, 2 MPH, on the rows the end-of-race board shows them in
		ui.pulseAnimsLeft = new TweenScale[3];
		ui.pulseAnimsRight = new TweenScale[3];
		for (int i = 0; i < 3; i++)
		{
			// Pulse i drives row i + 1 of each side's column. Each pulse grows the row to 1.2
			// times its size over 0.4 s.
			ui.pulseAnimsLeft[i] = Tween<TweenScale>(ui.raceInfoCPU[i + 1].gameObject, 0.4f);
			ui.pulseAnimsRight[i] = Tween<TweenScale>(ui.raceInfoPLAYER[i + 1].gameObject, 0.4f);
			ui.pulseAnimsLeft[i].to = ui.pulseAnimsRight[i].to = Vector3.one * 1.2f;
		}
		// Each win/lose marker keeps a reference to the UISprite on its own object.
		ui.winlose_left = Sprite("winloseLeft", t).gameObject.AddComponent<UIwinloseButton>();
		ui.winlose_left.sprite = ui.winlose_left.GetComponent<UISprite>();
		ui.winlose_right = Sprite("winloseRight", t).gameObject.AddComponent<UIwinloseButton>();
		ui.winlose_right.sprite = ui.winlose_right.GetComponent<UISprite>();

		ui.tapToContinueButton = Button("tapToContinue", t, ui, "tapToContinue");
		GameObject tap = Label("tapToContinueLabel", ui.tapToContinueButton.transform, "TAP TO CONTINUE").gameObject;
		// The tap-to-continue label tweens between white and yellow over 0.5 s.
		ColorTween(tap, 0.5f, Color.white, new Color(1f, 0.8f, 0.04f));
		tap.AddComponent<delayCallTweenColor>();

		ui.blueprintingButton = Button("blueprintBTN", t, ui, "blueprintBTN");
		ui.blueprintingSprite = ui.blueprintingButton.AddComponent<UISprite>();
		ui.tweetButton = Obj("tweetBTN", t);

		ui.acceptRejectButtons = Obj("acceptRejectButtons", t);
		Button("acceptBTN", ui.acceptRejectButtons.transform, ui, "acceptBTN");
		Button("rejectBTN", ui.acceptRejectButtons.transform, ui, "rejectBTN");
		ui.acceptLightLeft = Sprite("acceptLightLeft", t);
		ui.acceptLightRight = Sprite("acceptLightRight", t);
		// The countdown and new-race labels are children of the join button, so they show and hide
		// with it.
		ui.joinRaceButton = Button("joinRaceBTN", t, ui, "joinRaceBTN");
		ui.joinRaceCountdown = Label("joinRaceCountdown", ui.joinRaceButton.transform, "");
		ui.tapForNewRace = Label("tapForNewRace", ui.joinRaceButton.transform, "TAP FOR NEW RACE");

		ui.HintUpgrades = Label("hintUpgrades", t, "UPGRADE YOUR DRAGSTER IN THE GARAGE").gameObject;
		ui.HintTracks = Label("hintTracks", t, "A NEW TRACK IS WAITING FOR YOU").gameObject;
		ui.HintBlueprinting = Label("hintBlueprinting", t, "BLUEPRINT YOUR ENGINE FOR ONE FAST RACE").gameObject;
		ui.creditsAnim_panel_raceUpper = CreditsAnim("creditsAnimRaceUpper", t, out ui.creditsAnim_label_raceUpper);
	}

	//======================== P R E F A B S ==============================

	static GameObject Dragster(bool multiplayer)
	{
		// The prefab names match the names used at registration. Only the multiplayer variant gets
		// a PhotonView and isMultiplayer.
		GameObject go = new GameObject(multiplayer ? "dragster_multiplayer" : "dragster_singleplayer");
		Transform t = go.transform;
		go.AddComponent<Rigidbody>().mass = 1000;
		vehicleControllerScript v = go.AddComponent<vehicleControllerScript>();
		go.AddComponent<soundController>();
		CrashController crash = go.AddComponent<CrashController>();
		crash.sparksTheshold = 5;
		if (multiplayer) { go.AddComponent<PhotonView>(); v.isMultiplayer = true; }

		v.localParts = Obj("localParts", t);
		// A single body collider on layer 10, 2 × 1 × 5, whose centre is raised 0.5 by Box.
		v.colliders = new GameObject[] { Box("bodyCollider", Obj("colliders", t).transform, 10, Vector3.zero, new Vector3(2, 1, 5)) };
		v.wheels = Wheels(t);
		v.flameLight = Obj("flameLight", t, 0, 0.6f, -2.6f);
		v.flameLight.AddComponent<Light>();
		v.flameLightRed = new Color(1f, 0.4f, 0.1f);
		v.flameLightBlue = new Color(0.3f, 0.5f, 1f);
		v.flamesRed = new Texture("flames_red");
		v.flamesBlue = new Texture("flames_blue");
		v.flameFrames = new Vector2[14];
		// There are 14 cells of a 4 × 4 sheet of quarter-size frames, row by row. i = 5 gives
		// (0.25, 0.25) and i = 13 gives (0.25, 0.75); the last two cells are unused.
		for (int i = 0; i < 14; i++) v.flameFrames[i] = new Vector2((i % 4) * 0.25f, (i / 4) * 0.25f);
		GameObject chute = Obj("parachute", t, 0, 0.8f, -2.8f);
		v.parachute = chute.AddComponent<Animation>();
		// The chained assignment hands the vehicle the same new Material that was put on the
		// parachute renderer.
		v.parachuteMaterial = chute.AddComponent<Renderer>().material = new Material();
		v.crazynessResurgence = 60;
		return go;
	}

	static GameObject CpuDragster()
	{
		GameObject go = new GameObject("CPU dragster");
		go.AddComponent<Rigidbody>().mass = 1000;
		NPC_VehicleController npc = go.AddComponent<NPC_VehicleController>();
		go.AddComponent<NPC_CrashController>();
		// The CPU body collider is on layer 12 rather than the player's 10, and no script keeps a
		// reference to it.
		Box("NPC bodyCollider", Obj("colliders", go.transform).transform, 12, Vector3.zero, new Vector3(2, 1, 5));
		npc.wheels = Wheels(go.transform);
		return go;
	}

	// front two steer, rear two drive; the axle is the deform handle and the steering pivot
	static Wheel[] Wheels(Transform car)
	{
		string[] names = { "FL", "FR", "RL", "RR" };
		Wheel[] wheels = new Wheel[4];
		for (int i = 0; i < 4; i++)
		{
			// Even indexes are on the left and the first two are at the front: i = 0 (FL) sits at
			// (-0.85, 0.45, 1.8) and i = 3 (RR) at (0.85, 0.45, -1.6).
			float x = i % 2 == 0 ? -0.85f : 0.85f, z = i < 2 ? 1.8f : -1.6f;
			Wheel w = wheels[i] = new Wheel();
			// Collider and axle are separate children of the car at the same spot; the wheel
			// graphic hangs under the axle and the tire under the graphic.
			w.collider = Obj("wheel " + names[i], car, x, 0.45f, z).AddComponent<WheelCollider>();
			w.deformHandle = Obj("axle " + names[i], car, x, 0.45f, z).transform;
			w.wheelGraphic = Obj("wheelGraphic " + names[i], w.deformHandle).transform;
			w.tireGraphic = Obj("tire " + names[i], w.wheelGraphic).transform;
			w.steerWheel = i < 2;
			w.driveWheel = i >= 2;
		}
		return wheels;
	}

	static GameObject EnginePart(int stage)
	{
		GameObject go = new GameObject("engine" + stage.ToString("00"));
		engineInit e = go.AddComponent<engineInit>();
		// The flames object sits at (0, 0.1, -1.2) with a rendered sprite child.
		e.flames = Obj("flames", go.transform, 0, 0.1f, -1.2f);
		Obj("flame sprite", e.flames.transform).AddComponent<Renderer>();
		return go;
	}

	static GameObject ChassisPart(int stage)
	{
		GameObject go = new GameObject("chassis" + stage.ToString("00"));
		Transform t = go.transform;
		chassisInit c = go.AddComponent<chassisInit>();
		// engineSP sits at (0, 0.6, 1.2), tireSP at the chassis origin; livery and helmet each get
		// a Renderer.
		c.engineSP = Obj("engineSP", t, 0, 0.6f, 1.2f).transform;
		c.tireSP = Obj("tireSP", t).transform;
		c.liveryPart = Obj("livery", t, 0, 0.5f, 0);
		c.liveryPart.AddComponent<Renderer>();
		c.helmetPart = Obj("helmet", t, 0, 1f, -0.6f);
		c.helmetPart.AddComponent<Renderer>();
		c.launchAnimation = go.AddComponent<Animation>();
		return go;
	}

	static GameObject TirePart(int stage)
	{
		GameObject go = new GameObject("tires" + stage.ToString("00"));
		tyreInit ti = go.AddComponent<tyreInit>();
		string[] names = { "FL", "FR", "RL", "RR" };
		ti.tires = new Transform[4];
		// The positions match Wheels, so a tire part's tires line up with the dragster's wheel
		// colliders.
		for (int i = 0; i < 4; i++) ti.tires[i] = Obj("tire " + names[i], go.transform, i % 2 == 0 ? -0.85f : 0.85f, 0.45f, i < 2 ? 1.8f : -1.6f).transform;
		return go;
	}

	// a strip with two lanes (1 left at x -3, 2 right at x +3), the light tree, the finish line
	// 200 m ahead, the centre line and the barriers
	static GameObject Track(int n)
	{
		GameObject go = new GameObject("track" + n.ToString("00"));
		Transform t = go.transform;
		trackInit ti = go.AddComponent<trackInit>();
		// lane 0 is no lane: the game maps it to the right lane
		ti.spawnPoint = new Transform[] { Obj("spawnPoint0", t, 3, 0, 0).transform, Obj("spawnPoint1", t, -3, 0, 0).transform, Obj("spawnPoint2", t, 3, 0, 0).transform };
		Transform board = Panel("scoreboard", t).transform;
		// The track's scoreboard stands 4 m up and 12 m down the track, holding the two
		// reaction-time labels.
		board.localPosition = new Vector3(0, 4, 12);
		ti.scoreboard_reaction = new UILabel[] { Label("scoreboardReaction0", board, ""), Label("scoreboardReaction1", board, "") };

		GameObject tree = Obj("light tree", t);
		lightTree_controller lt = tree.AddComponent<lightTree_controller>();
		// The tree has two mount points, at z 8 and z 25.
		lt.positions = new Transform[] { Obj("treeMount0", t, 0, 0, 8).transform, Obj("treeMount1", t, 0, 0, 25).transform };
		Transform tt = tree.transform;
		// Each lamp key gets one lamp with a Renderer and one flare, named like "P1green lamp" and
		// "P1green flare".
		lt._P1stagingA = Lamps(tt, "P1stagingA"); lt._flareP1stagingA = Flares(tt, "P1stagingA");
		lt._P1stagingB = Lamps(tt, "P1stagingB"); lt._flareP1stagingB = Flares(tt, "P1stagingB");
		lt._P1stagingBwhite = Lamps(tt, "P1stagingBwhite"); lt._flareP1stagingBwhite = Flares(tt, "P1stagingBwhite");
		lt._P1yellow = Lamps(tt, "P1yellow"); lt._flareP1yellow = Flares(tt, "P1yellow");
		lt._P1green = Lamps(tt, "P1green"); lt._flareP1green = Flares(tt, "P1green");
		lt._P1red = Lamps(tt, "P1red"); lt._flareP1red = Flares(tt, "P1red");
		lt._P2stagingA = Lamps(tt, "P2stagingA"); lt._flareP2stagingA = Flares(tt, "P2stagingA");
		lt._P2stagingB = Lamps(tt, "P2stagingB"); lt._flareP2stagingB = Flares(tt, "P2stagingB");
		lt._P2stagingBwhite = Lamps(tt, "P2stagingBwhite"); lt._flareP2stagingBwhite = Flares(tt, "P2stagingBwhite");
		lt._P2yellow = Lamps(tt, "P2yellow"); lt._flareP2yellow = Flares(tt, "P2yellow");
		lt._P2green = Lamps(tt, "P2green"); lt._flareP2green = Flares(tt, "P2green");
		lt._P2red = Lamps(tt, "P2red"); lt._flareP2red = Flares(tt, "P2red");
		// staging on/off, yellow on/off share 0/1; green on/off, red on/off, white on/off, LED staging on/off
		Color off = new Color(0.15f, 0.15f, 0.15f);
		lt.colours = new Color[] { new Color(1f, 0.85f, 0.3f), off, Color.green, off, Color.red, off, Color.white, off, new Color(1f, 0.9f, 0.5f), off };

		Obj("finish line", t, 0, 0, 200);
		// The centre line is a trigger 210 m long, centred at z 95, so it spans z -10 to 200. The
		// barriers are 420 m long on layer 11, spanning z -115 to 305.
		GameObject centreline = Box("centreline", t, 0, new Vector3(0, 0.5f, 95), new Vector3(0.4f, 2, 210));
		centreline.GetComponent<BoxCollider>().isTrigger = true;
		centreline.AddComponent<centrelineSensor>();
		Box("barrier left", t, 11, new Vector3(-8, 0.5f, 95), new Vector3(0.5f, 2, 420));
		Box("barrier right", t, 11, new Vector3(8, 0.5f, 95), new Vector3(0.5f, 2, 420));
		GameObject skidmarks = Obj("Skidmarks", t);
		skidmarks.AddComponent<Skidmarks>();
		// The smoke particle system is a child of the Skidmarks object.
		Obj("smoke", skidmarks.transform).AddComponent<ParticleSystem>();
		return go;
	}

	static GameObject[] Lamps(Transform tree, string key)
	{
		// Each lamp group is a one-element array holding a single lamp with a Renderer.
		GameObject lamp = Obj(key + " lamp", tree);
		lamp.AddComponent<Renderer>();
		return new GameObject[] { lamp };
	}

	static GameObject[] Flares(Transform tree, string key)
	{
		return new GameObject[] { Obj(key + " flare", tree) };
	}

	//======================== H E L P E R S ==============================

	static GameObject Obj(string name, Transform parent, float x = 0, float y = 0, float z = 0)
	{
		GameObject go = new GameObject(name);
		// With a null parent the object stays at the root, and its local position is its world
		// position.
		if (parent != null) go.transform.SetParent(parent);
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static GameObject Panel(string name, Transform parent, bool active = true)
	{
		GameObject go = Obj(name, parent);
		go.AddComponent<UIPanel>();
		// The panel is active unless active is passed as false.
		go.SetActive(active);
		return go;
	}

	static T Screen<T>(string name, Transform parent) where T : MonoBehaviour
	{
		// The panel comes from Panel's default, so every screen starts active.
		return Panel(name, parent).AddComponent<T>();
	}

	static UILabel Label(string name, Transform parent, string text)
	{
		UILabel label = Obj(name, parent).AddComponent<UILabel>();
		label.text = text;
		return label;
	}

	static UILabel[] Labels(string name, Transform parent, int count)
	{
		UILabel[] labels = new UILabel[count];
		for (int i = 0; i < count; i++) labels[i] = Label(name + i, parent, "");
		return labels;
	}

	static UISprite Sprite(string name, Transform parent)
	{
		return Obj(name, parent).AddComponent<UISprite>();
	}

	static GameObject Box(string name, Transform parent, int layer, Vector3 position, Vector3 size)
	{
		GameObject go = Obj(name, parent, position.x, position.y, position.z);
		go.layer = layer;
		BoxCollider box = go.AddComponent<BoxCollider>();
		// The collider centre is raised 0.5 above the object. The centre line, placed at y 0.5
		// with height 2, thus spans y 0 to 2.
		box.center = new Vector3(0, 0.5f, 0);
		box.size = size;
		return go;
	}

	static Camera Cam(string name, Transform parent, float x, float y, float z)
	{
		return Obj(name, parent, x, y, z).AddComponent<Camera>();
	}

	// a touchable object named after the handler that a tap sends to the target
	static GameObject Button(string name, Transform parent, MonoBehaviour target, string handler)
	{
		// The BoxCollider keeps its default size; it is what makes the object touchable.
		GameObject go = Obj(name, parent);
		go.AddComponent<BoxCollider>();
		Message(go, target, handler);
		return go;
	}

	/// <summary>
	/// Only the target's GameObject and the handler name are stored, not the component itself. The
	/// default trigger is a click.
	/// </summary>
	static UIButtonMessage Message(GameObject go, MonoBehaviour target, string handler, UIButtonMessage.Trigger trigger = UIButtonMessage.Trigger.OnClick)
	{
		UIButtonMessage msg = go.AddComponent<UIButtonMessage>();
		msg.target = target.gameObject;
		msg.functionName = handler;
		msg.trigger = trigger;
		return msg;
	}

	// a button held down: one handler on press, another on release
	static GameObject PressButton(string name, Transform parent, MonoBehaviour target, string press, string release)
	{
		GameObject go = Obj(name, parent);
		go.AddComponent<BoxCollider>();
		// The same object gets two UIButtonMessage components, one per trigger.
		Message(go, target, press, UIButtonMessage.Trigger.OnPress);
		Message(go, target, release, UIButtonMessage.Trigger.OnRelease);
		return go;
	}

	// the click toggles the checkbox before the handler reads it
	static UICheckbox Checkbox(string name, Transform parent, UIManager ui)
	{
		GameObject go = Obj(name, parent);
		go.AddComponent<BoxCollider>();
		UICheckbox box = go.AddComponent<UICheckbox>();
		box.checkSprite = Label(name + ".checked", go.transform, "CHECKED");
		// Every checkbox starts unchecked, and its checkSprite is a child label reading CHECKED.
		box.isChecked = false;
		Message(go, ui, name);
		return box;
	}

	static T Tween<T>(GameObject go, float duration) where T : UITweener
	{
		T tween = go.AddComponent<T>();
		tween.duration = duration;
		tween.enabled = false;	// runs when played
		return tween;
	}

	static TweenColor ColorTween(GameObject go, float duration, Color from, Color to)
	{
		TweenColor tween = Tween<TweenColor>(go, duration);
		tween.from = from;
		tween.to = to;
		return tween;
	}

	static UICategoryButton CategoryButton(string name, Transform parent, UIManager ui)
	{
		GameObject go = Button(name, parent, ui, name);
		UICategoryButton c = go.AddComponent<UICategoryButton>();
		c.normalSprite = Sprite(name + "Normal", go.transform).gameObject;
		c.iconSprite = Sprite(name + "Icon", go.transform);
		return c;
	}

	static UIStageButton StageButton(GameObject go, string key, bool nextStage)
	{
		UIStageButton b = go.AddComponent<UIStageButton>();
		Transform t = go.transform;
		b.graphic = Sprite(key + "Graphic", t);
		b.border = Sprite(key + "Border", t);
		b.creditIcon = Sprite(key + "CreditIcon", t);
		b.credits = Label(key + "Credits", t, "");
		b.ownedLabel = Label(key + "Owned", t, "");
		if (nextStage) b.nextStage = Label(key + "Next", t, "NEXT STAGE");
		return b;
	}

	static UIselectLaneBtn LaneButton(string name, Transform parent, UITracksMenu menu, string text)
	{
		GameObject go = Button(name, parent, menu, name);
		UIselectLaneBtn b = go.AddComponent<UIselectLaneBtn>();
		b.sprite = go.AddComponent<UISprite>();
		b.label = Label(name.Replace("BTN", "Label"), go.transform, text);
		return b;
	}

	static UISprite[] StatBar(string name, Transform parent, int count)
	{
		Transform bar = Obj(name, parent).transform;
		UISprite[] segments = new UISprite[count];
		for (int i = 0; i < count; i++) segments[i] = Sprite(name + i, bar);
		return segments;
	}

	// the largest sum of a stat over engine, chassis, tire and livery, plus two
	static int MaxStat(GameManager m, Func<itemBaseClass, int> stat)
	{
		// The sum starts at the two spare segments. Categories 0, 1, 2 and 4 are summed, skipping
		// tracks (3) and helmets (5); an empty category adds 0.
		int sum = 2;
		foreach (int c in new int[] { 0, 1, 2, 4 })
		{
			int max = 0;
			foreach (itemBaseClass item in m.inventory[c].items) max = Math.Max(max, stat(item));
			sum += max;
		}
		return sum;
	}

	// a panel that shows an amount of credits rising and fading (hidden until played)
	static UIPanel CreditsAnim(string name, Transform parent, out UILabel label)
	{
		UIPanel panel = Panel(name + "Panel", parent).GetComponent<UIPanel>();
		// Alpha 0 keeps the panel invisible while it stays active.
		panel.alpha = 0;
		label = Label(name, panel.transform, "");
		return panel;
	}
}
