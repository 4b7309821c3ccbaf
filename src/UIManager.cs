/*
 * Connects GameManager state to the NGUI screens. The upgrade shop keeps its current pick in the
 * shared itemBaseClass sel. selectCategory and selectStage update sel from the inventory, then
 * redraw the stage buttons, the description and the stat bars. Purchases run as coroutines that
 * wait on flags such as purchaseConfirmation, which popup button handlers set. Race-info panels
 * for single player and online multiplayer fill left and right columns by lane, and their
 * countdown coroutines poll m.localGameStateIndex or m.gameState, stopping once the game moves on.
 * init must run before the rest, because it caches GameManager.Instance in m and almost every
 * method reads through m.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Prime31.ZestKit;

/*******************************************************************************

    This script serves as a bridge between the game manager and UI controls

*******************************************************************************/



public class UIManager : MonoBehaviour
{

    /// <summary>
    /// Global access point, assigned in Awake; each new instance that wakes overwrites it, so it
    /// always points at the most recently awakened one.
    /// </summary>
    public static UIManager Instance
    {
        get;
        set;
    }

    void Awake()
    {
        // Keeps the UI object alive across scene loads so Instance keeps pointing at a live
        // object.
        DontDestroyOnLoad(gameObject);
        Instance = this;
    }

    public GameObject loading;  
    public UIMainMenu mainmenu;
    public UITracksMenu tracksMenu;
    public UIUpgradeMenu upgradesMenu;
    public UIHUD HUDmenu;

    public UIBuyCash buyCashMenu;
    public UIStoreMenu storeMenu;
    public UIHelmetsMenu helmetsMenu;
    public UIPaintMenu PaintMenu;
    public UIOptionsMenu optionsMenu;

    public UIConfirmPurchasePopup confirmPurchasePopup;
    public UINotEnoughCreditsPopup notEnoughCreditsPopup;
    public UIAndroidQuitPopup androidQuitPopup;

    public UILabel 
        top_careerStarts, 
        top_wins, 
        top_et, 
        top_speed, 
        endRace_winner, 
        endRace_P1time, 
        endRace_P2time, 
        endRace_P1speed, 
        endRace_P2speed;

    public GameObject storeBG;

    public GameObject raceinfoPanel;
    public GameObject tutorial;
    public GameObject tutorialB;
    /// <summary>
    /// Popup text lines: index 0 is the heading, 1 the item text and 2 the price, as filled by
    /// waitForConfirmation, so at least three labels are needed.
    /// </summary>
    public UILabel[] confirmation_textline;
    public TweenScale confirmation_box;
    public TweenColor confirmation_bg;
    public UIButton confirmation_okbtn;
    public UILabel confirmation_okbtnlabel;

    /// <summary>
    /// Result of the purchase popup: -1 while waiting, 0 after cancel, 1 after buy;
    /// waitForConfirmation polls it and buyBTN reads it.
    /// </summary>
    [HideInInspector]
    public int purchaseConfirmation;



    public UICategoryButton tireButton;
    public UICategoryButton engineButton;
    public UICategoryButton chassisButton;
    /// <summary>
    /// Six buttons: indices 0 to 4 each show one stage, and index 5 stands for every stage from 5
    /// up to 10, using the per-category substage.
    /// </summary>
    public UIStageButton[] stageButtons;
    public UIBuyButton buyButton;
    public UITrackButton[] SeriesSelectButtons;

    public UIStageButton liveryPrice;
    public GameObject liveryBuyBtn;

    /// <summary>
    /// Index into m.storeLiveries while browsing; the next/prev handlers move liverySelUI and
    /// liverySel together, while verifyLivery may reset liverySel alone.
    /// </summary>
    public int liverySelUI = 0;
    public int liverySel = 0;


    public UIStageButton helmetPrice;
    public GameObject helmetBuyBtn;
    
    /// <summary>
    /// Used as an index into m.storeHelmets; the next/prev handlers wrap it at the length of the
    /// helmet inventory list.
    /// </summary>
    public int helmetSel = 0;
    



    /// <summary>
    /// Cached GameManager, null until init runs.
    /// </summary>
    private GameManager m;

    public camController cam;
    public UICheckbox[] checkboxes;

    /// <summary>
    /// The shop's current selection: category, stage, price, purchased and affordability, rewritten
    /// by selectCategory, selectStage and buyBTN.
    /// </summary>
    public itemBaseClass sel;

    // Scoreboards and credit display labels
    public UILabel[] creditLabels;
    public UILabel[] creditLabelNames;

    // item description labels
    public UILabel name_title;
    public UILabel name_content;
    public UILabel info01_title;
    public UILabel info01_content;
    public UILabel info02_title;
    public UILabel info02_content;

    /// <summary>
    /// Bar lengths from the last refreshSliders pass made while a purchased stage was selected;
    /// later passes on unowned stages compare against them to colour improvement segments.
    /// </summary>
    private int gripBarValue;
    private int powerBarValue;
    private int weightBarValue;

    public Color statbar_inactive;
    public Color statbar_active;
    public Color statbar_active_blue;
    public Color statbar_improvement;

    /// <summary>
    /// Segment sprites for each stat bar; a bar value v fills indices 0 to v-1, so each array must
    /// be longer than the largest value (power needs one extra for the blueprint segment).
    /// </summary>
    public UISprite[] statbar_grip;
    public UISprite[] statbar_power;
    public UISprite[] statbar_weight;

    public UILabel[] IAPlabels;
    public string[] IAPlabelText;

    public UIImageButton accelPedal;
    public GameObject HUDInputControls;
    /// <summary>
    /// Pedal sprite names indexed by stage 0 to 5; setPedalSprite folds stages above 4 into 5, so
    /// both arrays need six entries.
    /// </summary>
    public string[] pedals_up;
    public string[] pedals_down;

    public UISprite blueprintingSprite;
    public GameObject blueprintingButton;


    public UILabel[] raceInfoUPPER;
    public UILabel[] raceInfoCPU;
    public UILabel[] raceInfoCENTRE;
    public UILabel[] raceInfoPLAYER;

    public UILabel[] topinfopanel;
    public GameObject tapToContinueButton;

    /// <summary>
    /// Reaction-time labels: index 1 is used for lane 1 and index 0 for any other lane.
    /// </summary>
    public UILabel[] scoreboard_reaction;

    public GameObject topinfopanellower;

    public GameObject disqualifiedPopup;
    public UILabel disqualifiedLabel;

    public GameObject HintUpgrades;
    public GameObject HintTracks;
    public GameObject HintBlueprinting;

    /// <summary>
    /// Lets a multiplayer restart go through; startCountdownJoinNewRace sets it back to true when
    /// its countdown finishes.
    /// </summary>
    public bool isRestartButtonActive = true;
    public TweenScale winnerPulseAnim;
    /// <summary>
    /// Index 0 pulses reaction time, 1 elapsed time and 2 speed; the left set is used for lane 1,
    /// the right set for other lanes.
    /// </summary>
    public TweenScale[] pulseAnimsLeft;
    public TweenScale[] pulseAnimsRight;

    public UISlider burnoutBarSlider;
    public UILabel burnoutPercent;

    /// <summary>
    /// Flags set elsewhere when a best result is beaten; the end-of-race panels pulse the matching
    /// stat once and then clear all three.
    /// </summary>
    [HideInInspector]
    public bool newBestET = false;
    [HideInInspector]
    public bool newBestRT = false;
    [HideInInspector]
    public bool newBestSPD = false;

    public matchmaker Matchmaker;

    public UISprite blackout;

	[HideInInspector]
	public int mainmenuGarageHintViewCount = 0;

	public GameObject tweetButton;
    public UILabel liveryDescription;
    public GameObject liveryAeroCoatingSprite;
    public UILabel helmetDescription;
    public UISprite helmetRight;
    public UISprite helmetLeft;
    public UISprite helmetStoreMenu;
    public UIAtlas[] helmetAtlases;


    // Credits animations
    public UIPanel creditsAnim_panel_raceUpper;
    /// <summary>
    /// Panel positions captured by InitCreditAnims, so each rising credits animation can snap back
    /// to where it started.
    /// </summary>
    private Vector3 creditsAnim_panel_raceUpper_startPos;
    public UILabel creditsAnim_label_raceUpper;

    public UIPanel creditsAnim_panel_raceLower;
    private Vector3 creditsAnim_panel_raceLower_startPos;
    public UILabel creditsAnim_label_raceLower;

    public UIPanel creditsAnim_panel_mainMenu;
    private Vector3 creditsAnim_panel_mainMenu_startPos;
    public UILabel creditsAnim_label_mainMenu;


    // Not enough credits popup
    public TweenScale notEnoughCredits_box;
    public TweenColor notEnoughCredits_bg;
    /// <summary>
    /// True while the not-enough-credits popup is open; waitForNotEnoughCreditsPopup yields until a
    /// popup button clears it.
    /// </summary>
    private bool notEnoughCreditsPopupState = false;

    public UIburnoutBar burnoutBarController;

    public GameObject feedback;
    public UILabel feedbackLabel;
    public UILabel debugLabel;

    public UILabel playerCount;

    public GameObject HUDmessages;

    /// <summary>
    /// Set for three seconds after a multiplayer restart so repeated taps are ignored.
    /// </summary>
    private bool restartCooldown = false;

    /// <summary>
    /// Ensures refreshHints shows the upgrades hint at most once; shownTrackHint does the same for
    /// the tracks hint.
    /// </summary>
    [HideInInspector]
    public bool shownUpgradesHint = false;
    [HideInInspector]
    public bool shownTrackHint = false;


    // Online Multiplayer winlose labels
    public UIwinloseButton winlose_left;
    public UIwinloseButton winlose_right;
    public Collider camButton;


    public GameObject acceptRejectButtons;
    public UISprite acceptLightLeft;
    public UISprite acceptLightRight;

    public GameObject joinRaceButton;
    public UILabel joinRaceCountdown;
    public UILabel tapForNewRace;

    public GameObject topPrizeCreditsIcon;

    /// <summary>
    /// Sets up the UI once GameManager exists: caches it, prepares the tracks menu, records the
    /// credit-animation start positions, opens the main menu and hides every other menu, popup and
    /// the feedback line. The start positions must be recorded before any credits animation moves
    /// the panels.
    /// </summary>
    public void init()
    {

        //Get the current game manager in the scene
        m = GameManager.Instance;

        //Initialize the garage, tuning shop, and tracks selection menus
        tracksMenu.Setup();

        // Credits animations
        InitCreditAnims();

        tweetButton.SetActive(false);
        

        //**********************************************************************
        // initialisation
        //**********************************************************************


        // Disable all popup windows
        mainmenu.open();

        // Everything except the main menu starts hidden; the HUD gets its own Init instead of
        // being deactivated here.
        hide(raceinfoPanel);
        upgradesMenu.gameObject.SetActive(false);
        PaintMenu.gameObject.SetActive(false);
        helmetsMenu.gameObject.SetActive(false);

        HUDmenu.Init();

        optionsMenu.gameObject.SetActive(false);
        buyCashMenu.gameObject.SetActive(false);
        confirmPurchasePopup.gameObject.SetActive(false);
		notEnoughCreditsPopup.gameObject.SetActive(false);
        storeMenu.gameObject.SetActive(false);

        hide(tracksMenu.gameObject);
        hide(HUDmessages);

        androidQuitPopup.gameObject.SetActive(false);

        hideFeedback();
    }


    //**********************************************************************
    // button methods
    //**********************************************************************


    // home button opens the main menu camera
    void homeBTN() {

        cam.activateMainMenuCamera();
    }





    // Purchase button method
    IEnumerator buyBTN(){
        // The new object is thrown away on the next line: item becomes the same object as sel, so
        // every change made to item below also changes sel.
        itemBaseClass item = new itemBaseClass();
        // An owned stage from 0 to 4, or 10 and above, returns at once; stages 5 to 9 go on,
        // because the stage-5 button buys the next substage even when the viewed one is owned.
        item = sel;
        
        //make sure no un-needed duplicate purchases are made
        if (item.stage < 5 && item.purchased) yield break;
        if (item.stage > 9 && item.purchased) yield break;
        
        // Once stage 5 is owned, a view of stages 5 to 9 buys the stage after it; for example,
        // with stage 5 owned and stage 7 viewed, the stage becomes 8.
        bool isStage5Purchased = m.inventory[(int)item.cat].items[5].purchased;
        int viewedStage = item.stage;
        if (isStage5Purchased && item.stage > 4 && item.stage < 10) item.stage++;
        
        // Price, ownership and affordability are re-read for the stage that will really be bought,
        // which after the bump may not be the one on screen.
        item.price = m.inventory[(int)item.cat].items[item.stage].price;
        item.purchased = m.inventory[(int)item.cat].items[item.stage].purchased;
        item.canAfford = m.CanAfford(item.price);
        
        string catagory = item.cat.ToString().ToUpper();
        string name = m.inventory[(int)item.cat].items[item.stage].name_content;
        
        // Blocks until the popup's buy or cancel handler sets purchaseConfirmation to 1 or 0.
        yield return StartCoroutine( waitForConfirmation("UPGRADE YOUR DRAGSTER", "BUY "+catagory+" "+name+"?", item.price, item.canAfford ) ) ;
        
        // 0 means the player cancelled, so nothing is bought and the viewed stage is selected again.
        if(purchaseConfirmation == 0){ selectStage(viewedStage); yield break; }
        
        // On buy, the purchase runs to its end before the buttons are redrawn and sel.stage, the
        // bumped stage, is selected again.
        yield return StartCoroutine( m.makePurchase(item) );
        
        refreshStageButtons();
        selectStage(sel.stage);
        
    }// buyBTN


    void engineBTN(){

        selectCategory(itemCategory.engine);

    }// engineBTN


    void tireBTN(){

        selectCategory(itemCategory.tire);

    }// tireBTN


    void chassisBTN(){

        selectCategory(itemCategory.chassis);

    }// chassisBTN


    void level0BTN(){

        selectStage(0);

    }// level0BTN

    void level1BTN(){

        selectStage(1);

    }// level1BTN


    void level2BTN(){

        selectStage(2);

    }// level2BTN


    void level3BTN(){

        selectStage(3);

    }// level3BTN

    void level4BTN(){

        selectStage(4);

    }// level4BTN

    void level5BTN(){

        selectStage(calcStage5level());

    }// level5BTN


    /// <summary>
    /// Turns the stage-5 button into a real stage, 5 plus the player's substage for the current
    /// category; for example, engine substage 3 gives stage 8. Categories other than engine, tire
    /// and chassis give 0.
    /// </summary>
    int calcStage5level ()
    {
        int stage5level = 0;

        switch (sel.cat) {
			
			case itemCategory.engine:
				stage5level = 5 + m.player.engine5_substage;
	            break;
	
			case itemCategory.tire:
				stage5level = 5 + m.player.tire5_substage;
	            break;
	
			case itemCategory.chassis:
				stage5level = 5 + m.player.chassis5_substage;
	            break;
        }

        return stage5level;
    }

    // select category
    public void selectCategory(itemCategory newCategory){

        // Before the category changes, an unowned current stage falls back to the highest owned
        // one in the old category. The new category is then set, its button lit, the player's
        // equipped stage in that category selected, and the store camera moved to view 1, 2 or 3.
        // Other categories only update sel.cat and the stage buttons.
        verifySelection();

        //Set the player's current category
        sel.cat = newCategory;
        refreshStageButtons();


        switch(sel.cat){

			case itemCategory.engine:

				engineButton.setNormal();
				tireButton.setDisabled();
				chassisButton.setDisabled();
                selectStage(m.player.engine_stage);
          		cam.activeStoreCam(1);
                break;


			case itemCategory.tire:

				engineButton.setDisabled();
				tireButton.setNormal();
				chassisButton.setDisabled();
                selectStage(m.player.tire_stage);
          		cam.activeStoreCam(2);
                break;


			case itemCategory.chassis:

				engineButton.setDisabled();
				tireButton.setDisabled();
				chassisButton.setNormal();
                selectStage(m.player.chassis_stage);
          		cam.activeStoreCam(3);
                break;


        }

        // Saves the new category and stage selection in prefs.
        m.savePrefs ();

    }// selectCategory


    // select stage
    public void selectStage( int newStage ){

        // set the player's current stage
        sel.stage = newStage;

        // player equipped current stage when purchased, or purchasable when viewed
        sel.purchased = m.isPurchased(sel);
        // sel now holds the chosen stage with its ownership, price and affordability, all read
        // through m, before the upgrade is loaded for display.
        sel.price = m.getPrice(sel);
        sel.canAfford = m.CanAfford(sel.price);
        // Runs before the stat bars refresh, so the m.getGrip, m.getPower and m.getWeight values
        // that refreshSliders reads belong to this stage.
        m.loadUpgrade(sel);

        refreshStageButtons();

        // Stages 5 to 10 all highlight the shared button 5; for example, stage 8 selects button 5.
        int trueLevel = newStage;
        if (trueLevel > 4) { trueLevel = 5; }

        // Each inventory list needs at least eleven entries, since stages 5 and 10 are read
        // directly.
        bool isStage5Purchased = m.inventory[(int)sel.cat].items[5].purchased;
        bool isStage10Purchased = m.inventory[(int)sel.cat].items[10].purchased;

        if (isStage5Purchased) {
            stageButtons[5].showNextStagePrice();
        } else { 
            stageButtons[5].hideNextStagePrice();
        }

        // The stage-10 check runs after setSelected, so an owned stage 10 hides the next-stage
        // price that the branch above may have shown.
        stageButtons[trueLevel].setSelected();

        if (isStage10Purchased) {
            stageButtons[5].hideNextStagePrice();
        }

        // Description and bars come last because both read the sel fields set above.
        refreshDescription();
        refreshSliders();

    }// selectStage

    /// <summary>
    /// If the current stage is not owned, searches from stage 10 down to 0 and selects the first
    /// owned one; for example, owned stages 0 to 3 with stage 6 selected lead to stage 3. If
    /// nothing is owned, sel stays as it was.
    /// </summary>
    public void verifySelection(){

        if (! m.inventory[(int)sel.cat].items[sel.stage].purchased ){
        
            for ( int i = 10; i > -1; i-- ){

            if (m.inventory[(int)sel.cat].items[i].purchased){
                
                selectStage(i);
                return;
            }
        
            }
        }
        
    }// verifySelection


    // refreshStageButtons

    public void refreshStageButtons () {

        // A scratch item so prices and ownership can be looked up for every button without
        // changing sel.
        itemBaseClass alt = new itemBaseClass ();
        alt.cat = sel.cat;


        // Buttons 0 to 4 map one to one onto stages 0 to 4 and show price, icon and owned or
        // buyable state.
        for (int i = 0; i < 5; i++) {

            alt.stage = i;
            alt.price = m.getPrice(alt);
            alt.canAfford = m.CanAfford(alt.price);
            alt.purchased = m.inventory[(int)sel.cat].items[alt.stage].purchased;

            stageButtons[i].setPrice(alt.price, alt.canAfford);
            stageButtons[i].setSprite(m.inventory[(int)sel.cat].items[alt.stage].iconSprite);


            if (alt.purchased){
                stageButtons [i].setOwned (i);
            } else {
                stageButtons[i].setBuyable();
            }
        }

        // The stage-5 button's state is set in order: buyable below stage 10, then the
        // after-stage-5 look if stage 5 is owned, and maxed from 10 up, so the later calls
        // override the earlier ones.
        alt.stage = calcStage5level();

        bool isStage5Purchased = m.inventory[(int)sel.cat].items[5].purchased;

        if ( alt.stage < 10) {
            stageButtons [5].setBuyable ();
        }

        if (isStage5Purchased) {
            stageButtons [5].setBuyableAfterStage5 (alt.stage);
            
        }

        if (alt.stage > 9) {
            stageButtons [5].setMaxed ();
        }

        // Its price and icon show the next substage to buy, capped at 10. For example, substage 2
        // gives stage 7, then 8 if stage 5 is owned; substage 5 gives 10, is marked maxed, and 11
        // is cut back to 10.
        if (isStage5Purchased) {
            alt.stage++;
        }

        if (alt.stage > 10) { 
            alt.stage = 10;
        }

        alt.price = m.getPrice(alt);
        alt.canAfford = m.CanAfford(alt.price);
        alt.purchased = m.inventory[(int)sel.cat].items[alt.stage].purchased;

        stageButtons[5].setPrice(alt.price, alt.canAfford);
        stageButtons[5].setSprite(m.inventory[(int)sel.cat].items[alt.stage].iconSprite);

    }// refreshStageButtons


    // display item info
    void refreshDescription(){

        // Copies the text fields of the selected category and stage into the six description
        // labels.
        name_title.text = m.inventory[(int)sel.cat].items[sel.stage].name_title ;
        name_content.text = m.inventory[(int)sel.cat].items[sel.stage].name_content ;
        info01_title.text = m.inventory[(int)sel.cat].items[sel.stage].info01_title;
        info01_content.text = m.inventory[(int)sel.cat].items[sel.stage].info01_content;
        info02_title.text = m.inventory[(int)sel.cat].items[sel.stage].info02_title;
        info02_content.text = m.inventory[(int)sel.cat].items[sel.stage].info02_content;

    }// display items


    /// <summary>
    /// Redraws the three stat bars. Every segment starts grey, or blue when blueprinting is owned
    /// for the player's current engine stage. For an owned stage, the bars fill to their values and
    /// the values are stored. For an unowned stage, the bars fill to the viewed values and the
    /// segments above the stored values turn to the improvement colour.
    /// </summary>
    public void refreshSliders(){

        int i;

        foreach (UISprite bar in statbar_grip){
            bar.color = statbar_inactive;
        }
        foreach (UISprite bar in statbar_power){
            bar.color = statbar_inactive;
        }
        foreach (UISprite bar in statbar_weight){
            bar.color = statbar_inactive;
        }

        // Blueprinting is looked up by the player's equipped engine stage, not by the stage on
        // view.
        if ( m.blueprintingPurchased[ m.player.engine_stage ] ){

            foreach (UISprite bar in statbar_grip){
                bar.color = statbar_active_blue;
            }
            foreach (UISprite bar in statbar_power){
                bar.color = statbar_active_blue;
            }
            foreach (UISprite bar in statbar_weight){
                bar.color = statbar_active_blue;
            }
        }




        if ( sel.purchased ){

            // Casting to int truncates, for example 3.7 becomes 3; these values are kept so the
            // next unowned view has something to compare against.
            gripBarValue = (int)m.getGrip();
            powerBarValue = (int)m.getPower();
            weightBarValue = (int)m.getWeight();

            // With blueprinting, one extra blue segment sits just past each filled part, two on
            // power; a value at the end of its array leaves no room for it.
            if ( m.blueprintingPurchased[ m.player.engine_stage ] ){

                statbar_grip[gripBarValue].color = statbar_active_blue;
                statbar_power[powerBarValue].color = statbar_active_blue;
                statbar_power[powerBarValue+1].color = statbar_active_blue;
                statbar_weight[weightBarValue].color = statbar_active_blue;
            }

             // Segments below the value are filled; the loops run after the blue marks, so the
             // marks only show beyond the filled part.
             for ( i = 0; i < gripBarValue; i++){
                statbar_grip[i].color = statbar_active;
             }

             for ( i = 0; i < powerBarValue; i++){
                statbar_power[i].color = statbar_active;
             }

             for ( i = 0; i < weightBarValue; i++){
                statbar_weight[i].color = statbar_active;
             }

        }
        else
        {
            // Values for the unowned stage on view; the stored bar values are left unchanged, so
            // they still describe the last owned stage shown.
            int gripValue = (int)m.getGrip();
            int powerValue = (int)m.getPower();
            int weightValue = (int)m.getWeight();

             for ( i = 0; i < gripValue; i++){
                statbar_grip[i].color = statbar_active;
             }

             for ( i = 0; i < powerValue; i++){
                statbar_power[i].color = statbar_active;
             }

             for ( i = 0; i < weightValue; i++){
                statbar_weight[i].color = statbar_active;
             }

            

             // highlight improved stats
             if ( gripValue > gripBarValue ){

                // Only gains are marked. For example, stored grip 3 and viewed grip 5 give
                // segments 0 to 2 in the normal colour and 3 to 4 in the improvement colour; a
                // drop shows no mark.
                for ( i = gripBarValue; i < gripValue; i++){
                    statbar_grip[i].color = statbar_improvement;
                 }
             }

             if ( powerValue > powerBarValue ){

                for ( i = powerBarValue; i < powerValue; i++){
                    statbar_power[i].color = statbar_improvement;
                 }
             }

             if ( weightValue > weightBarValue ){

                for ( i = weightBarValue; i < weightValue; i++){
                    statbar_weight[i].color = statbar_improvement;
                 }
             }

        }
        
    }


    // update credit display
    public void refreshCredits(int _credits){
        
        // Format N0 adds group separators for the current culture, for example 12345 becomes
        // 12,345.
        foreach (UILabel value in creditLabels ) {
            value.text = _credits.ToString ("N0");
        }

        // The name labels are refreshed each time the credits are, with the same cut and
        // uppercased name.
        foreach (UILabel value in creditLabelNames ) {
            value.text = getPlayername ();
        }
    
    }// refreshCredits


    // declare and enact Asset methods

    // display the next livery
    void liveryNextBTN(){

        // Moves forward through the store liveries and wraps to 0 past the end; for example, with
        // five liveries, index 4 goes to 0.
        int newLivery = liverySelUI + 1;
        int liveryEnd = m.storeLiveries.Length;


        if ( newLivery == liveryEnd ){ newLivery = 0; }

        liverySelUI = newLivery;
        liverySel = liverySelUI;

        m.player.controller.setLivery( m.storeLiveries[liverySel] );

        // Frees assets no longer referenced, such as textures of the livery just replaced in the
        // preview.
        Resources.UnloadUnusedAssets ();

    }// liveryNextBTN


    // display the previous livery
    void liveryPrevBTN(){

        // Moves backward and wraps below 0 to the last livery.
        int newLivery = liverySelUI - 1;
        int liveryEnd = m.storeLiveries.Length;

        if ( newLivery < 0  ){ newLivery = liveryEnd - 1; }

        liverySelUI = newLivery;
        liverySel = liverySelUI;

        m.player.controller.setLivery( m.storeLiveries[liverySel] );

        Resources.UnloadUnusedAssets ();

    }// liveryPrevBTN


    /// <summary>
    /// Buys the inventory item behind the current store index, then redraws price and buy button so
    /// they show the new ownership.
    /// </summary>
    void buyLiveryBTN(){

        m.buyLivery( m.storeLiveries[liverySel] );

        refreshLiveryUI();

    }// buyLiveryBTN


    /// <summary>
    /// Builds a temporary livery item from the store entry, where stage holds the inventory index,
    /// so the shared m.getPrice and m.CanAfford work the same way as for upgrades.
    /// </summary>
    public void refreshLiveryUI(){

        itemBaseClass i = new itemBaseClass();
        i.stage = m.storeLiveries[liverySel];
        i.info01_content = m.inventory[ (int)itemCategory.livery ].items[ i.stage ].info01_content;
        i.cat = itemCategory.livery;

        i.price = m.getPrice(i);
        i.canAfford = m.CanAfford(i.price);
        i.purchased = m.inventory[ (int)itemCategory.livery ].items[ i.stage ].purchased;


        liveryDescription.text = i.info01_content;

        // These four inventory indices show the extra coating sprite.
        if (i.stage == 32 || i.stage == 42 || i.stage == 43 || i.stage == 44){
            show( liveryAeroCoatingSprite );
        }else{
            hide(liveryAeroCoatingSprite);
        }

        // setOwned gets -1 here, not a stage number as in the upgrade buttons.
        if (i.purchased){
            liveryPrice.setOwned(-1);
        }else{
            liveryPrice.setBuyable();
        } 

        liveryPrice.setPrice(i.price, i.canAfford);

        // The buy button appears only for a livery that is not owned and can be afforded.
        if (i.canAfford && ! i.purchased ){
            show(liveryBuyBtn);
        } else {
            hide(liveryBuyBtn);
        }

    }// refreshLiveryUI


    /// <summary>
    /// Settles the livery when leaving the paint view: an owned pick becomes the player's livery,
    /// stored as the store index liverySel; an unowned pick reverts liverySel and the car preview
    /// to the saved livery. liverySelUI is left as it was. Prefs are saved either way.
    /// </summary>
    public void verifyLivery(){

        bool this_liveryPurchased = m.inventory[ (int)itemCategory.livery ].items[ m.storeLiveries[liverySel] ].purchased;

        if ( this_liveryPurchased){

            m.player.livery = liverySel;

        } else {

            liverySel = m.player.livery;
            m.player.controller.setLivery( m.storeLiveries[ liverySel ] );
        }

        m.savePrefs ();
    }// verifyLivery()


    // declare and enact PlayerHelmet methods

    void helmetNextBTN(){

        // Moves forward with wraparound; the bound is the length of the helmet inventory list,
        // while the index is used into m.storeHelmets.
        int newHelmet = helmetSel + 1;
        int helmetEnd = m.inventory[ (int)itemCategory.helmet ].items.Length;


        if ( newHelmet == helmetEnd ){ newHelmet = 0; }

        helmetSel = newHelmet;

        refreshHelmetUI ();


    }// helmetNextBTN


    // display the previous helmet
    void helmetPrevBTN(){

		// Moves backward; below 0 wraps to the last index.
		int newHelmet = helmetSel - 1;
		int helmetEnd = m.inventory[ (int)itemCategory.helmet ].items.Length;

		if ( newHelmet < 0  ){ newHelmet = helmetEnd - 1; }

		helmetSel = newHelmet;


        refreshHelmetUI ();

    }// helmetPrevBTN


    /// <summary>
    /// Passes the inventory index mapped from the store slot; price and buy button are not redrawn
    /// here.
    /// </summary>
    void buyHelmetBTN(){

		int storeID = m.storeHelmets[helmetSel];

		m.buyHelmet(storeID);
    }


    /// <summary>
    /// Redraws the helmet store for the current slot: price and owned state, buy button visible
    /// only if not owned and affordable, the store sprite, and the 3D helmet on the car if one
    /// exists.
    /// </summary>
    public void refreshHelmetUI(){

        itemBaseClass i = new itemBaseClass();
		i.stage = m.storeHelmets[helmetSel];
		i.info01_content = m.inventory[ (int)itemCategory.helmet ].items[ i.stage ].info01_content;
        i.cat = itemCategory.helmet;

        i.price = m.getPrice(i);
        i.canAfford = m.CanAfford(i.price);
        i.purchased = m.inventory[ (int)itemCategory.helmet ].items[ i.stage ].purchased;
        i.name = m.inventory[(int)itemCategory.helmet ].items[ i.stage ].name;



        if (i.purchased){
			helmetPrice.setOwned (-1);
        }else{
            helmetPrice.setBuyable();
        } 

		helmetPrice.setPrice (i.price, i.canAfford);

        if (i.canAfford && ! i.purchased ){
			show (helmetBuyBtn);

        } else {
	
			hide (helmetBuyBtn);
        }


        // update storeMenu
		int storeID = m.storeHelmets[helmetSel];
        // The sprite and model use the item's helmetID, which can differ from its inventory index.
        int id = m.inventory[(int)itemCategory.helmet ].items[ storeID ].helmetID;
         

        // Two-digit names such as 07 match the atlas sprites and the model names of the form
        // HELMET_07.
        string spriteName = id.ToString("00");

        // The atlas is searched by sprite name, so helmets can be spread across several atlases.
        int storeAtlasID = getAtlasIDForSprite(spriteName);

		helmetStoreMenu.atlas = helmetAtlases[storeAtlasID];
		helmetStoreMenu.spriteName = spriteName;

        // The description label is always cleared.
        helmetDescription.text = string.Empty;



        // update player Vehicle 3Dhelmet
        string helmetModelName = "HELMET_"+spriteName;

        // The controller can be null, for example before a vehicle exists, so the 3D helmet is set
        // only when one is there.
        if (m.player.controller != null){
            m.player.controller.setHelmet(helmetModelName);
        }



    }// refreshHelmetUI


    /// <summary>
    /// Returns the index of the atlas whose sprite list holds the name. The scan does not stop at a
    /// match, so if several atlases hold it the last one wins. With no match it logs a warning and
    /// returns 0, so the caller's array access still works.
    /// </summary>
    int getAtlasIDForSprite(string newSpriteName){

        int atlasID = -1;

        for (int i = 0; i < helmetAtlases.Length; i++) {

            for (int j = 0; j < helmetAtlases[i].spriteList.Count; j++) {
    
                if (helmetAtlases[i].spriteList[j].name == newSpriteName) {

                    atlasID = i;
                }
            }
        }

        if (atlasID == -1){

            atlasID = 0;

            Debug.LogWarning("*******HELMET LOOKUP FAILED: Could not find player helmet " + newSpriteName);
        }


        return atlasID;
    }

    /// <summary>
    /// Picks the single-player or multiplayer helmet pair by game mode; each pair sets the player's
    /// helmet and the opponent's helmet on opposite sides.
    /// </summary>
    public void refreshHelmets(){

        if (m.gameMode == gamemode.singleplayer) {

            refreshPlayerHelmet ();
            refreshOpponentHelmet ();

        } else {

            refreshPlayerHelmetMP ();
            refreshNetworkPlayerHelmetMP ();
        }
    }

    void refreshPlayerHelmet(){

        // The player's helmetID indexes the helmet inventory, and that item's helmetID names the
        // sprite.
        int id = m.inventory[ (int)itemCategory.helmet ].items[ m.player.helmetID ].helmetID;

        string spriteName = id.ToString("00");

        int atlasID = getAtlasIDForSprite(spriteName);

        // Lane 1 puts the player's helmet on the left; any other lane puts it on the right.
        if (m.player.lane == 1){

            helmetLeft.atlas = helmetAtlases[atlasID];
            helmetLeft.spriteName = spriteName;

        }else{

            helmetRight.atlas = helmetAtlases[atlasID];
            helmetRight.spriteName = spriteName;

        }


        string helmetModelName = "HELMET_"+spriteName;

        if (m.player.controller != null){
            m.player.controller.setHelmet(helmetModelName);
        }


    }

    /// <summary>
    /// The opponent's helmetID is formatted directly as the sprite name, without an inventory
    /// lookup, and goes on the side the player is not on.
    /// </summary>
    void refreshOpponentHelmet(){

    
        string spriteName = m.Opponent.helmetID.ToString("00");

        int atlasID = getAtlasIDForSprite(spriteName);

        if (m.player.lane == 1){

            helmetRight.atlas = helmetAtlases[atlasID];
            helmetRight.spriteName = spriteName;

        }else{

            helmetLeft.atlas = helmetAtlases[atlasID];
            helmetLeft.spriteName = spriteName;
        }


    }


    void refreshPlayerHelmetMP(){

        //turn on helmets if they haven't been used in a previous SP race
        helmetLeft.alpha = 1;
        // Both helmets are made visible, since a single-player race may have left them hidden.
        helmetRight.alpha = 1;


        int id = m.inventory[ (int)itemCategory.helmet ].items[ m.player.helmetID ].helmetID;

        string spriteName = id.ToString("00");

        int atlasID = getAtlasIDForSprite(spriteName);

        // Multiplayer sides follow laneMP rather than lane.
        if (m.player.laneMP == 1){

            helmetLeft.atlas = helmetAtlases[ atlasID ];
            helmetLeft.spriteName = spriteName;

        } else {

            helmetRight.atlas = helmetAtlases[ atlasID ];
            helmetRight.spriteName = spriteName;
        }


        // update player Vehicle 3Dhelmet
        string helmetModelName = "HELMET_"+spriteName;

        if (m.player.controller != null){
            m.player.controller.setHelmet(helmetModelName);
        } else {
            Debug.Log("could not find player vehicle-controller to set 3D helmet with");
        }

    }// refreshPlayerHelmetMP


    //fetch players helmet
    void refreshNetworkPlayerHelmetMP(){

        //turn on helmets if they haven't been used in a previous SP race
        helmetLeft.alpha = 1;
        // Same as the player's multiplayer helmet, but for the network player, placed opposite the
        // local player's laneMP; no 3D helmet is set.
        helmetRight.alpha = 1;


        int id = m.inventory[ (int)itemCategory.helmet ].items[ m.networkPlayer.helmetID ].helmetID;

        string spriteName = id.ToString("00");

        int atlasID = getAtlasIDForSprite(spriteName);

        if (m.player.laneMP == 1){

            helmetRight.atlas = helmetAtlases[atlasID];
            helmetRight.spriteName = spriteName;

        } else {

            helmetLeft.atlas = helmetAtlases[atlasID];
            helmetLeft.spriteName = spriteName;

        }

    }// refreshNetworkPlayerHelmetMP


    // credits buy button method
    void dollarBTN(){

        // Opens the store for buying credits.
        buyCashMenu.Open();

    }// dollarBTN

    /// <summary>
    /// Plays the purchase sounds only when sound is enabled in the options.
    /// </summary>
    public void BuyCashAudioSequence ()
    {
        if (m.soundOption)
        {
            StartCoroutine (BuyCashAudioSequenceEnum ());
        }
    }

    /// <summary>
    /// Plays the coin sound for two seconds, then stops it and plays the cash register.
    /// </summary>
    IEnumerator BuyCashAudioSequenceEnum ()
    {

        AudioController.Play("Coins27");
        yield return new WaitForSeconds(2.0f);
        AudioController.Stop("Coins27");
        AudioController.Play("Cash Register");

    }// BuyCashAudioSequence

    /// <summary>
    /// Records each panel's resting position so AddCreditsAnim always starts from and returns to
    /// the same spot.
    /// </summary>
    private void InitCreditAnims ()
    {
        creditsAnim_panel_raceUpper_startPos = creditsAnim_panel_raceUpper.transform.localPosition;
        creditsAnim_panel_raceLower_startPos = creditsAnim_panel_raceLower.transform.localPosition;
        creditsAnim_panel_mainMenu_startPos = creditsAnim_panel_mainMenu.transform.localPosition;
    }

    /// <summary>
    /// After a race, the same amount rises on two panels, one by 75 and one by 150 units.
    /// </summary>
    public void PostRaceCreditsAnim (int amount)
    {
        AddCreditsAnim (creditsAnim_panel_raceUpper, creditsAnim_label_raceUpper, amount, 75, creditsAnim_panel_raceUpper_startPos);
        AddCreditsAnim (creditsAnim_panel_raceLower, creditsAnim_label_raceLower, amount, 150, creditsAnim_panel_raceLower_startPos);
    }

    public void PurchaseCreditsAnim (int amount)
    {
        AddCreditsAnim(creditsAnim_panel_mainMenu, creditsAnim_label_mainMenu, amount, 150, creditsAnim_panel_mainMenu_startPos);
    }

    /// <summary>
    /// Shows the amount, sets the panel opaque, then fades alpha to 0 over 1.9 s while moving the
    /// panel up by dist over 2 s.
    /// </summary>
    private void AddCreditsAnim (UIPanel panel, UILabel label, int amount, float dist, Vector3 startPos)
    {
        label.text = amount.ToString("N0");
        panel.alpha = 1;

        // Only y changes; for example, a start y of 10 with dist 150 gives an end y of 160.
        Vector3 endPos = new Vector3 (startPos.x, startPos.y + dist, startPos.z);
        PropertyTweens.floatPropertyTo(panel, "alpha", 0, 1.9f).start();
        // On completion the panel jumps back to its start; it is already transparent from the 1.9
        // s fade, so the jump is not seen.
        ZestKitExtensions.ZKlocalPositionTo (panel.transform, endPos, 2).setEaseType (EaseType.Linear).setCompletionHandler(x => 
        {
            panel.transform.localPosition = startPos;
        }).start();
    }

    /// <summary>
    /// Opens the popup and yields each frame until notEnoughCredits_cancel or notEnoughCredits_buy
    /// clears the flag.
    /// </summary>
    public IEnumerator waitForNotEnoughCreditsPopup(){

        notEnoughCredits_showPopup();

        while (notEnoughCreditsPopupState) {
            
            yield return null;
        }
    }

    /// <summary>
    /// The flag is set in the same frame the popup opens, before the caller's wait loop first
    /// checks it.
    /// </summary>
    void notEnoughCredits_showPopup(){

        notEnoughCreditsPopup.Open();
        notEnoughCreditsPopupState = true;
        notEnoughCredits_box.Play(true);
        notEnoughCredits_bg.Play(true);
    }

    void notEnoughCredits_cancel(){
        
        notEnoughCreditsPopupState = false;
        notEnoughCredits_box.Play(false);
        notEnoughCredits_bg.Play(false);
    }

    /// <summary>
    /// Closes like cancel, then opens the buy-credits store.
    /// </summary>
    void notEnoughCredits_buy(){

        notEnoughCreditsPopupState = false;
        notEnoughCredits_box.Play(false);
        notEnoughCredits_bg.Play(false);
        buyCashMenu.Open();        
    }

    // confirmPurchasePopup methods
    public IEnumerator waitForConfirmation(string heading, string item, int price, bool canAfford){

        // price is shown with ToString and no group separators, unlike the credit labels.
        confirmation_textline[0].text = heading;
        confirmation_textline[1].text = item;
        confirmation_textline[2].text = price.ToString();  

        // The popup opens before the -1 reset, but no frame passes in between, so no button
        // handler can run first.
        showConfirmationPopup();

        // When the player cannot afford the item, OK is disabled and the price is red, so only
        // cancel can end the wait.
        if(canAfford){
            confirmation_okbtn.isEnabled = true;
            confirmation_okbtnlabel.color = Color.white;
            confirmation_textline[2].color = Color.white;
        } else {
            confirmation_okbtn.isEnabled = false;
            confirmation_okbtnlabel.color = confirmation_okbtn.disabledColor;
            confirmation_textline[2].color = Color.red;

        }

        // -1 means waiting; the loop ends only when confirmationCancel sets 0 or confirmationBuy
        // sets 1.
        purchaseConfirmation = - 1;

        while(purchaseConfirmation == -1){
            yield return null;
        }
    }

    /// <summary>
    /// Plays the box and background tweens forward to open; the cancel and buy handlers play them
    /// backward.
    /// </summary>
    void showConfirmationPopup(){

        confirmPurchasePopup.Open();
        confirmation_box.Play(true);
        confirmation_bg.Play(true);
    }

    void confirmationCancel(){

        purchaseConfirmation = 0;
        confirmation_box.Play(false);
        confirmation_bg.Play(false);
    }

    void confirmationBuy(){

        purchaseConfirmation = 1;
        confirmation_box.Play(false);
        confirmation_bg.Play(false);
    }

    /// <summary>
    /// A single space empties the label without a null or empty string.
    /// </summary>
    public void hideFeedback(){

        setFeedback(" ");
        hide(feedback);
    }

    void showFeedback(){

        setFeedback(" ");
        show(feedback);
    }

    /// <summary>
    /// All feedback is uppercased, so the lowercase countdown texts elsewhere show in capitals.
    /// </summary>
    public void setFeedback(string text){

        feedbackLabel.text = text.ToUpper();
    }

    /// <summary>
    /// Appends a line below the current text, also uppercased.
    /// </summary>
    public void feedbackAddLine ( string text )
    {

        feedbackLabel.text += "\n" + text.ToUpper ();
    }

    public void setDebug(string text){
    }


    /// <summary>
    /// Shows the count followed by RACES AVAILABLE, for example 3 RACES AVAILABLE.
    /// </summary>
    public void updatePlayerCount(int count){
        playerCount.text = count + " RACES AVAILABLE";
    }


    /// <summary>
    /// Shows the burnout bar on the side facing the player's lane: lane 1 uses setRight, lane 2
    /// uses setLeft, and any other lane keeps the last side.
    /// </summary>
    void refreshBurnoutBar(){

        show(burnoutBarController.gameObject);

        if (m.player.lane == 1) {
            burnoutBarController.setRight ();
        }

        if (m.player.lane == 2) {
            burnoutBarController.setLeft ();
        }
    }

    /// <summary>
    /// The label scales the value by 1.25, and the % format then multiplies by 100; for example,
    /// 0.8 shows 100% and 0.4 shows 50%.
    /// </summary>
    public void SetBurnoutBar (float sliderValue)
    {
        burnoutBarSlider.sliderValue = sliderValue;

        burnoutPercent.text = (sliderValue * 1.25f).ToString ("00%");
    }

    void hideBurnoutBar(){

        hide (burnoutBarController.gameObject);
    }


    // pause button - player exits to main menu
    public void pauseBTN ()
    {
        // Leaves the race through the GameManager coroutine, run on this object.
        StartCoroutine( m.exitRaceToMainMenu() );
    }

    // player exits to garage and then main menu
    void upgradesHUDBTN ()
    {
        // Leaves the race to the garage through the GameManager coroutine.
        StartCoroutine( m.exitRaceToGarage() );
    }

    // Start a new race with the same lane
    IEnumerator restartBTN ()
    {
        // singleplayer: player can't go faster, so they can just restart when they want
        if (m.gameMode == gamemode.singleplayer) {
            // In single player a restart marks the current run disqualified before the race is
            // reset.
            m.player.isDisqualified = true;
            m.resetSingleplayerRace ();
        }

        // multiplayer: throttle to prevent spam. disable in tutorial
        if (m.gameMode == gamemode.multiplayer) {
            // In multiplayer, a restart is ignored while the cooldown runs or while
            // isRestartButtonActive is false.
            if (restartCooldown == true || isRestartButtonActive == false ) { yield break; }

            restartCooldown = true;
            bool UIisDelayed = false;
            // The delay flag is passed to resetMultiplayerRace once the local state index is past
            // 2.
            if (m.localGameStateIndex() > 2) { UIisDelayed = true; } // true if player took longer than 2 seconds

            m.resetMultiplayerRace (UIisDelayed);

            // The cooldown lifts three seconds after a restart that went through.
            yield return new WaitForSeconds (3.0f);
            restartCooldown = false;
        }
    }


    /// <summary>
    /// Switches to the next driving camera.
    /// </summary>
    void cameraBTN(){


        cam.nextDrivingCamera();

    }// cameraBTN



    /// <summary>
    /// Starts the blueprinting purchase on this object.
    /// </summary>
    void blueprintBTN(){


        StartCoroutine( m.purchaseBlueprinting() );


    }// blueprintBTN


    /// <summary>
    /// Pedal presses reach the car only when a controller exists.
    /// </summary>
    void accellPRESS(){

        if (m.player.controller != null) {
            m.player.controller.setPedalState (true);
        }
    }

    void accellRELEASE(){

        if (m.player.controller != null) {
            m.player.controller.setPedalState (false);
        }
    }

    /// <summary>
    /// Picks the accelerator sprites for the stage, with stages above 4 using index 5, then resizes
    /// the sprite to its pixel size.
    /// </summary>
    public void setPedalSprite(int stage){


        if (stage > 4){
            stage = 5;
        }
        accelPedal.normalSprite = pedals_up[stage]; 
        accelPedal.hoverSprite = pedals_up[stage];
        accelPedal.pressedSprite = pedals_down[stage];
        accelPedal.target.MakePixelPerfect();
    }

    /// <summary>
    /// Hides the driving controls and releases the pedal, so the car does not keep throttle while
    /// the control is gone; the sprite is reset to its unpressed look.
    /// </summary>
    void hideAccellPedal(){

        HUDInputControls.SetActive(false);
        accellRELEASE();

        accelPedal.target.spriteName = accelPedal.normalSprite;
    }


    /// <summary>
    /// Ignores reactions above 1 second. Format .000 drops the leading zero, for example 0.4567
    /// shows .457, and lane 1 writes to index 1.
    /// </summary>
    public void updatePlayerScoreboard(float reaction){

        if (reaction > 1){ return; }

        string txt = reaction.ToString(".000");


        int index;

        if (m.getPlayerLane() == 1){
            index = 1;
        } else {
            index = 0;
        }

        scoreboard_reaction[index].text = txt;


    }

    /// <summary>
    /// Same as the player version, using the opponent's lane.
    /// </summary>
    public void updateOpponentScoreboard(float reaction){

        if (reaction > 1){ return; }

        string txt = reaction.ToString(".000");


        int index;

        if (m.getOpponentLane() == 1){
            index = 1;
        } else {
            index = 0;
        }

        scoreboard_reaction[index].text = txt;

    }

    /// <summary>
    /// A Unity object test: a missing or destroyed label counts as false, so an empty slot is
    /// skipped rather than written.
    /// </summary>
    void clearScoreboards(){


        if (scoreboard_reaction[0]){

            scoreboard_reaction[0].text =  string.Empty;

        } else {

            Debug.LogWarning("ui.clearScoreboards() skipped becuase scoreboards are null!");
        }

        if (scoreboard_reaction[1]){

            scoreboard_reaction[1].text =  string.Empty;
        }


    }

    /// <summary>
    /// Each disqualification reason shows the popup with its text and hides the lower top panel;
    /// hideDisqualifiedPopup undoes both.
    /// </summary>
    public void crossCentreline(){

        disqualifiedLabel.text = "CENTRELINE CROSSED";
        show(disqualifiedPopup);
        hide(topinfopanellower);

    }

    public void redlighted(){

        disqualifiedLabel.text = "REDLIGHTED";
        show(disqualifiedPopup);
        hide(topinfopanellower);

    }

    public void DNF(){

        disqualifiedLabel.text = "DNF";
        show(disqualifiedPopup);
        hide(topinfopanellower);
        
    }

    /// <summary>
    /// Restores the lower top panel and hides the popup; the race-info screens call this before
    /// each race.
    /// </summary>
    void hideDisqualifiedPopup(){

        show(topinfopanellower);
        hide(disqualifiedPopup);
    }


    /// <summary>
    /// The button glows and the flame colour flag is false when blueprinting is owned for the
    /// player's current engine stage; otherwise the plain sprite is used and the flag is true.
    /// </summary>
    public void refreshBluepritingUI(){
    

        bool blueprintingIsPurchased = m.blueprintingPurchased[ m.player.engine_stage ];

        if (blueprintingIsPurchased){
            
            blueprintingSprite.spriteName = "v2 blueprint button glow";
            
            if (m.player.controller != null) {
                m.player.controller.setFlameColor (false);
            }
        }else{
            
            blueprintingSprite.spriteName = "v2 blueprint button";
            
            if (m.player.controller != null) {
                m.player.controller.setFlameColor (true);
            }
        }

        // Resizes the sprite to the newly chosen image.
        blueprintingSprite.MakePixelPerfect();

    }


    /// <summary>
    /// Checks the three hint conditions against credits and stages; only the upgrades and tracks
    /// hints are flagged once-only.
    /// </summary>
    public void refreshHints(){

        // in-game hints that show after a certain delay

        // display upgrades hint
        int requiredCreditsUPGRADE = 200;

        // Credits must be strictly above 200, for example 201, for the upgrades hint to show.
        if ( (int)m.credits > requiredCreditsUPGRADE && !shownUpgradesHint){

            shownUpgradesHint = true;
            showHintUpgrades();
        }


        // display tracks hint
        int requiredCreditsTRACK = m.inventory[ (int)itemCategory.track ].items[ 1 ].price;
        
        // The tracks hint needs credits at least equal to the price of track item 1 and every
        // upgrade category past stage 1.
        if ( (int)m.credits >= requiredCreditsTRACK && m.player.engine_stage > 1 &&  m.player.tire_stage > 1 && m.player.chassis_stage > 1 && !shownTrackHint){

            shownTrackHint = true;
            showHintTracks();
        }


        // display blueprinting hint
        int requiredCreditsBP = m.blueprintingPrice[ m.player.racingSeries ];

        // The blueprinting hint needs lossCount to equal exactly 5; it has no once-only flag, so
        // it shows on every call while all three conditions hold.
        if ( (int)m.credits >= requiredCreditsBP && 
            !m.blueprintingPurchased[ m.player.engine_stage ] &&
            m.lossCount == 5
            ){

            showHintBlueprinting();
        }

    }

    /// <summary>
    /// Stops every pulse tween and resets its scale to 1, since a stopped tween keeps whatever
    /// scale it had. It always returns true, so the callers' wait loops never yield.
    /// </summary>
    bool disablePulseAnims(){

        foreach (TweenScale obj in pulseAnimsLeft) {
            
            obj.enabled = false;
            obj.transform.localScale = Vector3.one;
        }

        foreach (TweenScale obj in pulseAnimsRight) {
            
            obj.enabled = false;
            obj.transform.localScale = Vector3.one;
        }

        return true;
    }

    /// <summary>
    /// Pulses the elapsed-time stat on the left for lane 1 and on the right for other lanes;
    /// pulseRT and pulseMPH follow the same pattern for indices 0 and 2.
    /// </summary>
    void pulseET(int lane){

        if (lane == 1){
            pulseAnimsLeft[1].enabled = true;
        } else {
            pulseAnimsRight[1].enabled = true;
        }
    }

    void pulseRT(int lane){

        if (lane == 1){
            pulseAnimsLeft[0].enabled = true;
        } else {
            pulseAnimsRight[0].enabled = true;
        }
    }

    void pulseMPH(int lane){

        if (lane == 1){
            pulseAnimsLeft[2].enabled = true;
        } else {
            pulseAnimsRight[2].enabled = true;
        }
    }


    /// <summary>
    /// Builds the single-player pre-race screen: helmets, burnout bar, cleared scoreboards, then
    /// both columns filled with best ET, best MPH, wins and win rate. tapToContinue later starts
    /// the race from this state.
    /// </summary>
    public IEnumerator showRaceInfo_SP_start(){


        // tapToContinue gives the tap handler and the multiplayer accept loops their waiting
        // state.
        m.gameState = gamestate.tapToContinue;


        refreshHelmets();

        helmetLeft.alpha = 1;
        helmetRight.alpha = 1;

        refreshBurnoutBar();

        clearScoreboards();

        hideDisqualifiedPopup();

        show(raceinfoPanel);

        hide(blackout.gameObject);


        show(tapToContinueButton);
        hideFeedback();

        hide( winlose_left.gameObject );
        hide( winlose_right.gameObject );
        hide(joinRaceButton);

        show(blueprintingButton);
        refreshBluepritingUI();

        hideAccellPedal();

        hideHintUpgrades();
        hideHintTracks();
        hideHintBlueprinting();

        // disablePulseAnims returns true, so this only resets the pulses and continues without
        // waiting.
        while (!disablePulseAnims()){
            yield return null;
        }

        refreshTopInfoPanel();
        refreshUpperInfoPanel();

        hide(acceptRejectButtons);
        hideAcceptLights();

        // Centre labels for the pre-race columns; the end-of-race screen replaces them with RT,
        // ET, MPH and TOTAL.
        raceInfoCENTRE[1].text = "ET";
        raceInfoCENTRE[2].text = "MPH";
        raceInfoCENTRE[3].text = "WINS";
        raceInfoCENTRE[4].text = "WINS%";


        // The raceInfoCPU column is the left side and raceInfoPLAYER the right, so on lane 1 the
        // player's stats go in the CPU array.
        if (m.player.lane == 1){

            raceInfoCPU[0].text = getPlayername();
            raceInfoCPU[1].text = m.player.bestET.ToString("0.000f");
            raceInfoCPU[2].text = m.player.bestMPH.ToString("000.00f");
            raceInfoCPU[3].text = m.player.wins.ToString();
            raceInfoCPU[4].text = getCareerWinsPercentage();

            raceInfoPLAYER[0].text = m.Opponent.name;
            raceInfoPLAYER[1].text = m.Opponent.bestET.ToString("0.000f");
            raceInfoPLAYER[2].text = m.Opponent.bestSpeed.ToString("000.00f");
            raceInfoPLAYER[3].text = m.Opponent.wins.ToString();
            raceInfoPLAYER[4].text = getOpponentWinsPercentage();

        } else {


            raceInfoCPU[0].text = m.Opponent.name;
            raceInfoCPU[1].text = m.Opponent.bestET.ToString("0.000f");
            raceInfoCPU[2].text = m.Opponent.bestSpeed.ToString("000.00f");
            raceInfoCPU[3].text = m.Opponent.wins.ToString();
            raceInfoCPU[4].text = getOpponentWinsPercentage();

            raceInfoPLAYER[0].text = getPlayername();
            raceInfoPLAYER[1].text = m.player.bestET.ToString("0.000f");
            raceInfoPLAYER[2].text = m.player.bestMPH.ToString("000.00f");
            raceInfoPLAYER[3].text = m.player.wins.ToString();
            raceInfoPLAYER[4].text = getCareerWinsPercentage();

        }

    }


    /// <summary>
    /// Shows the single-player result: each side's reaction, elapsed, speed and total time, the win
    /// or lose badges, and pulses for any new bests.
    /// </summary>
    public IEnumerator showRaceInfo_SP_endOfRace(){


        refreshBluepritingUI();

        show(raceinfoPanel);
        hide(blackout.gameObject);

        m.gameState = gamestate.tapToContinue;

        hideHintUpgrades();
        hideHintTracks();
        hideHintBlueprinting();


        hide(joinRaceButton);
        show(blueprintingButton);

        hideAccellPedal();

        refreshTopInfoPanel();
        refreshUpperInfoPanel();


        show(winlose_left.gameObject);
        show(winlose_right.gameObject);

        hideFeedback();

        hide(acceptRejectButtons);
        hideAcceptLights();


        while (!disablePulseAnims()){
            yield return null;
        }


        // Pulses follow the player's single-player lane; the flags are cleared straight after, so
        // each best pulses once.
        if (newBestET == true){ pulseET(m.player.lane); }
        if (newBestRT == true){ pulseRT(m.player.lane); }
        if (newBestSPD == true){ pulseMPH(m.player.lane); }

        newBestET = false;
        newBestRT = false;
        newBestSPD = false;

        // Centre labels for the result columns.
        raceInfoCENTRE[1].text = "RT";
        raceInfoCENTRE[2].text = "ET";
        raceInfoCENTRE[3].text = "MPH";
        raceInfoCENTRE[4].text = "TOTAL";


        if (m.player.lane == 1){

            raceInfoCPU[0].text = getPlayername();
            raceInfoCPU[1].text = m.player.RT.ToString("0.000f");
            raceInfoCPU[2].text = m.player.ET.ToString("0.000f");
            raceInfoCPU[3].text = m.player.MPH.ToString("000.00f");
            raceInfoCPU[4].text = m.player.TT.ToString("0.000f");

            raceInfoPLAYER[0].text = m.Opponent.name;
            raceInfoPLAYER[1].text = m.Opponent.reaction.ToString("0.000f");
            raceInfoPLAYER[2].text = m.Opponent.ET.ToString("0.000f");
            raceInfoPLAYER[3].text = m.Opponent.speed.ToString("000.00f");
            raceInfoPLAYER[4].text = m.Opponent.TT.ToString("0.000f");


            // A won final shows level-up instead of winner on the player's side.
            if (m.player.hasWon) {

                if (m.player.wonFinal){
                    winlose_left.setLevelUp();
                }else{
                    winlose_left.setWinner();
                }
                winlose_right.setLoser();
            }

            if (! m.player.hasWon) {
                winlose_right.setWinner();
                winlose_left.setLoser();
            }

            // A disqualification overrides the badges set above: the player's times become red
            // dashes through the NGUI colour tag, and the opponent is shown as winner.
            if (m.player.isDisqualified){

                raceInfoCPU[1].text = "[ff0000]---";
                raceInfoCPU[2].text = "[ff0000]---";
                raceInfoCPU[3].text = "[ff0000]---";
                raceInfoCPU[4].text = "[ff0000]---";

                winlose_right.setWinner();
                winlose_left.setDisqualified();
            }


        } else {

            raceInfoCPU[0].text = m.Opponent.name;
            raceInfoCPU[1].text = m.Opponent.reaction.ToString("0.000f");
            raceInfoCPU[2].text = m.Opponent.ET.ToString("0.000f");
            raceInfoCPU[3].text = m.Opponent.speed.ToString("000.00f");
            raceInfoCPU[4].text = m.Opponent.TT.ToString("0.000f");

            raceInfoPLAYER[0].text = getPlayername();
            raceInfoPLAYER[1].text = m.player.RT.ToString("0.000f");
            raceInfoPLAYER[2].text = m.player.ET.ToString("0.000f");
            raceInfoPLAYER[3].text = m.player.MPH.ToString("000.00f");
            raceInfoPLAYER[4].text = m.player.TT.ToString("0.000f");


            if (m.player.hasWon) {

                if (m.player.wonFinal){

                    winlose_right.setLevelUp();
                }else{
                    winlose_right.setWinner();
                }

                winlose_left.setLoser();

            }

            if (! m.player.hasWon) {

                winlose_right.setLoser();
                winlose_left.setWinner();
            }

            if (m.player.isDisqualified){

                raceInfoPLAYER[1].text = "[ff0000]---";
                raceInfoPLAYER[2].text = "[ff0000]---";
                raceInfoPLAYER[3].text = "[ff0000]---";
                raceInfoPLAYER[4].text = "[ff0000]---";

                winlose_left.setWinner();
                winlose_right.setDisqualified();
            }

        }


    }


    /// <summary>
    /// Public wrapper that starts the matchmaking coroutine on this object, so callers do not need
    /// their own StartCoroutine.
    /// </summary>
    public void ShowRaceInfo_MP_matchmaking (bool isDelayed)
    {

        StartCoroutine (showRaceInfo_MP_matchmaking(isDelayed));
    }

    /// <summary>
    /// Shows the multiplayer waiting screen: the player's column with online stats, a placeholder
    /// opponent with dashes, the prize shown as dashes, and the HUD opened after the blackout fade.
    /// It does not poll for an opponent itself.
    /// </summary>
    IEnumerator showRaceInfo_MP_matchmaking (bool isDelayed)
    {

        refreshPlayerHelmetMP();

        setFeedback(" ");

        playerCount.alpha = 1;

        show(HUDmessages);

        camButton.enabled = false;

        show(raceinfoPanel);

        topinfopanel[0].text = getPlayername();
        topinfopanel[1].text = getCareerWinsPercentageMP();
        topinfopanel[2].text = getFirstofflineMP();

        topinfopanel[4].text = string.Empty;
        topinfopanel[6].text = "ONLINE MULTIPLAYER";
        topinfopanel[6].transform.SetLocalPositionX(-480);     

        show(topPrizeCreditsIcon);
        topinfopanel[7].text = "PRIZE:";
        topinfopanel[5].text = "---";

        refreshCredits( (int)m.credits );

        raceInfoUPPER[0].text = "[f6d54f]ONLINE MULTIPLAYER";
        raceInfoUPPER[1].text = string.Empty;

        raceInfoCENTRE[1].text = "ET";
        raceInfoCENTRE[2].text = "MPH";
        raceInfoCENTRE[3].text = "WINS";
        raceInfoCENTRE[4].text = "WINS%";


        if (m.player.laneMP == 1){



            // The opponent side gets a fixed placeholder helmet from atlas 1 until the real
            // opponent is known.
            helmetRight.atlas = helmetAtlases[1];
            helmetRight.spriteName = "32";

            raceInfoPLAYER[0].text = "---";
            raceInfoPLAYER[1].text = "---";
            raceInfoPLAYER[2].text = "---";
            raceInfoPLAYER[3].text = "---";
            raceInfoPLAYER[4].text = "---";

            raceInfoCPU[0].text = getPlayername();
            raceInfoCPU[1].text = m.player.bestET_MP.ToString("0.000f");
            raceInfoCPU[2].text = m.player.bestMPH_MP.ToString("000.00f");
            raceInfoCPU[3].text = m.player.wins_MP.ToString();
            raceInfoCPU[4].text = getCareerWinsPercentageMP();

        } else {



            helmetLeft.atlas = helmetAtlases[1];
            helmetLeft.spriteName = "32";

            raceInfoCPU[0].text = "---";
            raceInfoCPU[1].text = "---";
            raceInfoCPU[2].text = "---";
            raceInfoCPU[3].text = "---";
            raceInfoCPU[4].text = "---";

            raceInfoPLAYER[0].text = getPlayername();
            raceInfoPLAYER[1].text = m.player.bestET_MP.ToString("0.000f");
            raceInfoPLAYER[2].text = m.player.bestMPH_MP.ToString("000.00f");
            raceInfoPLAYER[3].text = m.player.wins_MP.ToString();
            raceInfoPLAYER[4].text = getCareerWinsPercentageMP();
        }

        // The blackout is shown and its tween played in reverse.
        show(blackout.gameObject);
        blackout.SendMessage("Play", false);
        // When delayed, the HUD opens half a second later.
        if (isDelayed) { yield return new WaitForSeconds (0.5f); }

        HUDmenu.Open();

        hideBurnoutBar();
        showFeedback();

        clearScoreboards();
        hideDisqualifiedPopup();

        hide(tapToContinueButton);

        hide( winlose_left.gameObject );
        hide( winlose_right.gameObject );
        hide(joinRaceButton);

        show(blueprintingButton);
        refreshBluepritingUI();

        hideAccellPedal();

        hideHintUpgrades();
        hideHintTracks();
        hideHintBlueprinting();

        // Called directly here, since its return value is always true and nothing needs to wait.
        disablePulseAnims();

        hide(acceptRejectButtons);
        // Both accept lights are shown in their off state, ready for activateAcceptLight.
        resetAcceptLights();



    }


    /// <summary>
    /// Runs the accept-or-reject window once an opponent is matched, up to about 16 s: 1 s for the
    /// first update, 10 s of silent waiting, then a 5-to-1 countdown that auto-accepts. On every
    /// frame or step, a missing remote player rejects the race, and any game state other than
    /// tapToContinue ends the coroutine without accepting.
    /// </summary>
    public IEnumerator showRaceInfo_MP_readyToRace(){


        refreshHelmets();
        refreshBurnoutBar();


        playerCount.alpha = 0;
        camButton.enabled = true;
        show(acceptRejectButtons);

        topinfopanel[4].text = string.Empty;
        topinfopanel[6].text = "ONLINE MULTIPLAYER";
        topinfopanel[6].transform.SetLocalPositionX(-480); 

        show(topPrizeCreditsIcon);
        topinfopanel[7].text = "PRIZE:";
        // The prize shown comes from GameManager's multiplayer prize display string.
        topinfopanel[5].text = m.getMultiplayerPrizeDisplay();


        raceInfoUPPER[0].text = "[f6d54f]ONLINE MULTIPLAYER";
        // The track title uses the multiplayer track id.
        raceInfoUPPER[1].text = m.inventory[ (int)itemCategory.track ].items[ m.player.MP_trackID ].name_title;



        if (m.player.laneMP == 1){

            raceInfoCPU[0].text = getPlayername();
            raceInfoCPU[1].text = m.player.bestET_MP.ToString("0.000f");
            raceInfoCPU[2].text = m.player.bestMPH_MP.ToString("000.00f");
            raceInfoCPU[3].text = m.player.wins_MP.ToString();
            raceInfoCPU[4].text = getCareerWinsPercentageMP();

            raceInfoPLAYER[0].text = getNetworkPlayername();
            raceInfoPLAYER[1].text = m.networkPlayer.bestET.ToString("0.000f");
            raceInfoPLAYER[2].text = m.networkPlayer.bestMPH.ToString("000.00f");
            raceInfoPLAYER[3].text = m.networkPlayer.wins.ToString();
            raceInfoPLAYER[4].text = m.networkPlayer.winsPercent.ToString("0") + "%";

        } else {

            raceInfoCPU[0].text = getNetworkPlayername();
            raceInfoCPU[1].text = m.networkPlayer.bestET.ToString("0.000f");
            raceInfoCPU[2].text = m.networkPlayer.bestMPH.ToString("000.00f");
            raceInfoCPU[3].text = m.networkPlayer.wins.ToString();
            raceInfoCPU[4].text = m.networkPlayer.winsPercent.ToString("0") + "%";

            raceInfoPLAYER[0].text = getPlayername();
            raceInfoPLAYER[1].text = m.player.bestET_MP.ToString("0.000f");
            raceInfoPLAYER[2].text = m.player.bestMPH_MP.ToString("000.00f");
            raceInfoPLAYER[3].text = m.player.wins_MP.ToString();
            raceInfoPLAYER[4].text = getCareerWinsPercentageMP();

        }


        // Leading spaces pad the text within the feedback label.
        setFeedback("         ACCEPT OPPONENT?");

        // If the opponent has already left, the race is rejected before any waiting.
        if(PhotonNetwork.otherPlayers.Length < 1){
            m.raceRejected();
            Debug.Log ("opponent has left. Rejecting race...");
            yield break;
        }

        //get first update
        yield return new WaitForSeconds (1);


        //autoaccept in 10 seconds if no responses
        float timeout = Time.time + 10;
        // Polls once per frame until ten seconds after this point; the loop assumes m.gameState
        // stays tapToContinue while the offer is open.
        while (Time.time < timeout) {

            if(PhotonNetwork.otherPlayers.Length < 1){
                m.raceRejected();
                Debug.Log ("opponent has left. Rejecting race...");
                yield break;
            }

            // An accept or reject from either side changes the state, which ends this coroutine
            // quietly.
            if (m.gameState != gamestate.tapToContinue){
                yield break;
            }

            yield return null;

        }//while

        // No decision came in ten seconds, so the countdown before the automatic accept begins.
        Debug.Log ("starting auto-accept countdown");
        // start accept countdown
        float delay = 1f;
        
        // Each countdown step waits one second, then checks the opponent is still there and the
        // state is unchanged, clearing the text if the state moved on.
        setFeedback("         ACCEPTING IN 5...");
        yield return new WaitForSeconds (delay);
        if(PhotonNetwork.otherPlayers.Length < 1){
            m.raceRejected();
            Debug.Log ("opponent has left. Rejecting race...");
            yield break;
        }

        if (m.gameState != gamestate.tapToContinue){
            setFeedback(" ");
            yield break;
        }

        setFeedback("         ACCEPTING IN 4...");
        yield return new WaitForSeconds (delay);

        if(PhotonNetwork.otherPlayers.Length < 1){
            m.raceRejected();
            Debug.Log ("opponent has left. Rejecting race...");
            yield break;
        }

        if (m.gameState != gamestate.tapToContinue){
            setFeedback(" ");
            yield break;
        }

        setFeedback("         ACCEPTING IN 3...");
        yield return new WaitForSeconds (delay);

        if(PhotonNetwork.otherPlayers.Length < 1){
            m.raceRejected();
            Debug.Log ("opponent has left. Rejecting race...");
            yield break;
        }

        if (m.gameState != gamestate.tapToContinue){
            setFeedback(" ");
            yield break;
        }
        setFeedback("         ACCEPTING IN 2...");
        yield return new WaitForSeconds (delay);

        if(PhotonNetwork.otherPlayers.Length < 1){
            m.raceRejected();
            Debug.Log ("opponent has left. Rejecting race...");
            yield break;
        }

        if (m.gameState != gamestate.tapToContinue){
            setFeedback(" ");
            yield break;
        }
        setFeedback("         ACCEPTING IN 1...");
        yield return new WaitForSeconds (delay);

        if(PhotonNetwork.otherPlayers.Length < 1){
            m.raceRejected();
            Debug.Log ("opponent has left. Rejecting race...");
            yield break;
        }

        if (m.gameState != gamestate.tapToContinue){
            setFeedback(" ");
            yield break;
        }


        // Reaching the end of the countdown accepts on the player's behalf.
        setFeedback(" ");
        m.youAcceptedRace();
    }


    /// <summary>
    /// Rejects the offered opponent.
    /// </summary>
    void rejectBTN(){

        m.raceRejected();
    }


    /// <summary>
    /// Accepts, hides the buttons and shows a waiting text until the other side also accepts.
    /// </summary>
    void acceptBTN(){

        m.youAcceptedRace();

        hide(acceptRejectButtons);
        setFeedback("                 WAITING...");
    }


    /// <summary>
    /// Counts 3 to 1 after both sides accept, then starts the multiplayer race, hides the info
    /// panel and shows the driving controls. If the local state index drops below 4 during any
    /// one-second step, the coroutine ends without starting the race.
    /// </summary>
    public IEnumerator bothPlayersAccepted () {

        hide(acceptRejectButtons);
        
        // Plays the blackout tween forward, the opposite of the matchmaking screen.
        blackout.SendMessage ("Play", true);

        float delay = 1f;
        
        setFeedback("           starting in 3...");
        yield return new WaitForSeconds (delay);
        if (m.localGameStateIndex () < 4) { yield break; }

        setFeedback("           starting in 2...");
        yield return new WaitForSeconds (delay);
        if (m.localGameStateIndex () < 4) { yield break; }

        setFeedback("           starting in 1...");
        yield return new WaitForSeconds (delay);
        if (m.localGameStateIndex () < 4) { yield break; }

        setFeedback(" ");
        
        // The race coroutine runs on this object, started from here.
        StartCoroutine (m.beginMultiplayerRace ());

        hide(raceinfoPanel);
        HUDInputControls.SetActive(true);
        hide(blueprintingButton);

    }

    /// <summary>
    /// Hides both accept lights; resetAcceptLights shows them again set to off.
    /// </summary>
    void hideAcceptLights(){
        hide (acceptLightLeft.gameObject);
        hide (acceptLightRight.gameObject);

    }

    void resetAcceptLights(){
        show (acceptLightLeft.gameObject);
        show (acceptLightRight.gameObject);

        acceptLightLeft.spriteName = "acceptLightOff";
        acceptLightRight.spriteName = "acceptLightOff";
    }

    /// <summary>
    /// Lights the left lamp for lane 1 and the right lamp for any other lane.
    /// </summary>
    public void activateAcceptLight(int lane){

        if (lane == 1){
            acceptLightLeft.spriteName = "acceptLightOn";
        } else {
            acceptLightRight.spriteName = "acceptLightOn";
        }
    }

    /// <summary>
    /// Shows the multiplayer result: each side's times, one winner badge, red dashes and
    /// disqualified badges for either side, pulses for new bests, and the join-new-race countdown
    /// running alongside.
    /// </summary>
    public IEnumerator showRaceInfo_MP_endOfRace(){


        show(raceinfoPanel);

        refreshBluepritingUI();
        refreshTopInfoPanel();

        show(winlose_left.gameObject);
        show(winlose_right.gameObject);

        show(blueprintingButton);

        hideHintUpgrades();
        hideHintTracks();
        hideHintBlueprinting();

        hideAccellPedal();
        hideFeedback();
        hide(tapToContinueButton);
        hideAcceptLights();


        show(joinRaceButton);
        // Runs independently; this coroutine goes on filling the panel while the join countdown
        // ticks.
        StartCoroutine( startCountdownJoinNewRace() );

        topinfopanel[1].text = getCareerWinsPercentageMP();
        topinfopanel[2].text = getFirstofflineMP();

        topinfopanel[4].text = string.Empty;
        topinfopanel[6].text = "ONLINE MULTIPLAYER";
        topinfopanel[6].transform.SetLocalPositionX(-480); 

        show(topPrizeCreditsIcon);
        topinfopanel[7].text = "PRIZE:";
        // Prize shown for the best unlocked track, from the multiplayer prize list.
        topinfopanel[5].text = m.prizeWin_MP[m.getBestTrackUnlocked()].ToString();


        while (!disablePulseAnims()){
            yield return null;
        }


        // Pulses follow laneMP here, and the flags are cleared so each best pulses once.
        if (newBestET == true){ pulseET(m.player.laneMP); }
        if (newBestRT == true){ pulseRT(m.player.laneMP); }
        if (newBestSPD == true){ pulseMPH(m.player.laneMP); }

        newBestET = false;
        newBestRT = false;
        newBestSPD = false;

        raceInfoCENTRE[1].text = "RT";
        raceInfoCENTRE[2].text = "ET";
        raceInfoCENTRE[3].text = "MPH";
        raceInfoCENTRE[4].text = "TOTAL";


        if (m.player.laneMP == 1){

            raceInfoCPU[0].text = getPlayername();
            raceInfoCPU[1].text = m.player.RT.ToString("0.000f");
            raceInfoCPU[2].text = m.player.ET.ToString("0.000f");
            raceInfoCPU[3].text = m.player.MPH.ToString("000.00f");
            raceInfoCPU[4].text = m.player.TT.ToString("0.000f");

            raceInfoPLAYER[0].text = getNetworkPlayername();
            raceInfoPLAYER[1].text = m.networkPlayer.RT.ToString("0.000f");
            raceInfoPLAYER[2].text = m.networkPlayer.ET.ToString("0.000f");
            raceInfoPLAYER[3].text = m.networkPlayer.MPH.ToString("000.00f");
            raceInfoPLAYER[4].text = m.networkPlayer.TT.ToString("0.000f");


            // Both badges start as loser, so exactly one winner badge is set below.
            winlose_left.setLoser ();
            winlose_right.setLoser ();

            if (m.player.hasWon) {
                winlose_left.setWinner ();
            } else {
                winlose_right.setWinner ();
            }


            // Unlike single player, a disqualification only marks that side; the winner badge
            // stays.
            if (m.player.isDisqualified){

                raceInfoCPU[1].text = "[ff0000]---";
                raceInfoCPU[2].text = "[ff0000]---";
                raceInfoCPU[3].text = "[ff0000]---";
                raceInfoCPU[4].text = "[ff0000]---";

                winlose_left.setDisqualified ();
            }

            // The network player's disqualification marks the opposite column in the same way.
            if (m.networkPlayer.isDisqualified){

                raceInfoPLAYER[1].text = "[ff0000]---";
                raceInfoPLAYER[2].text = "[ff0000]---";
                raceInfoPLAYER[3].text = "[ff0000]---";
                raceInfoPLAYER[4].text = "[ff0000]---";


                winlose_right.setDisqualified();
            }


        } else {


            raceInfoCPU[0].text = getNetworkPlayername();
            raceInfoCPU[1].text = m.networkPlayer.RT.ToString("0.000f");
            raceInfoCPU[2].text = m.networkPlayer.ET.ToString("0.000f");
            raceInfoCPU[3].text = m.networkPlayer.MPH.ToString("000.00f");
            raceInfoCPU[4].text = m.networkPlayer.TT.ToString("0.000f");

            raceInfoPLAYER[0].text = getPlayername();
            raceInfoPLAYER[1].text = m.player.RT.ToString("0.000f");
            raceInfoPLAYER[2].text = m.player.ET.ToString("0.000f");
            raceInfoPLAYER[3].text = m.player.MPH.ToString("000.00f");
            raceInfoPLAYER[4].text = m.player.TT.ToString("0.000f");

            winlose_right.setLoser ();
            winlose_left.setLoser ();


            if (m.player.hasWon) {
                winlose_right.setWinner ();
            } else {
                winlose_left.setWinner ();
            }

            if (m.player.isDisqualified){

                raceInfoPLAYER[1].text = "[ff0000]---";
                raceInfoPLAYER[2].text = "[ff0000]---";
                raceInfoPLAYER[3].text = "[ff0000]---";
                raceInfoPLAYER[4].text = "[ff0000]---";


                winlose_right.setDisqualified();
            }

            if (m.networkPlayer.isDisqualified){

                raceInfoCPU[1].text = "[ff0000]---";
                raceInfoCPU[2].text = "[ff0000]---";
                raceInfoCPU[3].text = "[ff0000]---";
                raceInfoCPU[4].text = "[ff0000]---";

                winlose_left.setDisqualified ();
            }


        }


    }


    /// <summary>
    /// Locks the join button for three seconds with dimmed labels, then enables it and allows
    /// restarts again. If the local state index falls below 11 during any step, the coroutine ends
    /// and the button stays disabled.
    /// </summary>
    IEnumerator startCountdownJoinNewRace(){


        // Turning off the collider stops taps on the button during the countdown.
        joinRaceButton.GetComponent<Collider>().enabled = false;

        joinRaceCountdown.alpha = 0.5f;
        tapForNewRace.alpha = 0.5f;

        float delay = 1f;

        joinRaceCountdown.text = "READY IN 3...";
        yield return new WaitForSeconds (delay);
        // Each one-second step checks that the game is still in a post-race state before going on.
        if (m.localGameStateIndex () < 11) { yield break; }

        joinRaceCountdown.text = "READY IN 2...";
        yield return new WaitForSeconds (delay);
        if (m.localGameStateIndex () < 11) { yield break; }

        joinRaceCountdown.text = "READY IN 1...";
        yield return new WaitForSeconds (delay);
        if (m.localGameStateIndex () < 11) { yield break; }

        // The countdown label is hidden at alpha 0 once its text becomes the final prompt; the
        // separate tap label becomes fully visible.
        joinRaceCountdown.text = "TAP FOR NEW RACE";

        joinRaceButton.GetComponent<Collider>().enabled = true;

        joinRaceCountdown.alpha = 0;
        tapForNewRace.alpha = 1;

        // Re-enables the multiplayer restart that restartBTN checks.
        isRestartButtonActive = true;
    }


    /// <summary>
    /// Starts a fresh multiplayer race with the delayed flag set.
    /// </summary>
    void joinRaceBTN(){

        // start a new race after finished (if no new messages)
        m.resetMultiplayerRace(true);
    }


    /// <summary>
    /// Works only in single player: after a finished race it resets the race, otherwise it starts
    /// the race and switches the screen to driving.
    /// </summary>
    void tapToContinue(){


        if (m.gameMode == gamemode.singleplayer ){

            if( m.player_finishedRace ){
                m.resetSingleplayerRace ();
            } else {
                // The race coroutine runs on GameManager, so it keeps running when this UI hides
                // the panel.
                m.StartCoroutine( m.beginSinglePlayerRace () );
                hide(raceinfoPanel);
                HUDInputControls.SetActive(true);
                hide(blueprintingButton);
            }

        }


    }

    /// <summary>
    /// Shows two blank seconds, then burnout in 3, 2 and 1, one second apart, five seconds in all.
    /// It ends early once the local state index passes 4, and it does not start the burnout itself.
    /// </summary>
    public IEnumerator burnoutCountdown(){


        showFeedback();

        float delay = 1f;

        setFeedback(" ");
        yield return new WaitForSeconds (delay);
        if (m.localGameStateIndex () > 4) { yield break; }


        setFeedback(" ");
        yield return new WaitForSeconds (delay);
        if (m.localGameStateIndex () > 4) { yield break; }


        // The lowercase text shows in capitals, since setFeedback uppercases it.
        setFeedback("            burnout in 3...");
        yield return new WaitForSeconds (delay);
        if (m.localGameStateIndex () > 4) { yield break; }

        setFeedback("            burnout in 2...");
        yield return new WaitForSeconds (delay);
        if (m.localGameStateIndex () > 4) { yield break; }

        setFeedback("            burnout in 1...");
        yield return new WaitForSeconds (delay);
        if (m.localGameStateIndex () > 4) { yield break; }

    }

    /// <summary>
    /// Fills the top bar for single player: name, win rate, first-off-the-line rate, round, prize
    /// for this round, and credits.
    /// </summary>
    void refreshTopInfoPanel(){

        topinfopanel[0].text = getPlayername();
        topinfopanel[1].text = getCareerWinsPercentage();
        topinfopanel[2].text = getFirstoffline();

        // The round is read per racing series, so each series keeps its own progress.
        topinfopanel[4].text = m.round[ m.player.racingSeries ].ToString();
        topinfopanel[6].text = "ROUND:";
        // The ROUND label sits at x -305; the multiplayer screens move the same label to -480 for
        // their longer text.
        topinfopanel[6].transform.SetLocalPositionX(-305); 

        // The prize is the track item's prizemoney entry at the current round index, so that array
        // must hold an entry for every round value used.
        topinfopanel[5].text = m.inventory[(int)itemCategory.track].items[ m.player.racingSeries ].prizemoney[ m.round[ m.player.racingSeries ] ].ToString();
        topinfopanel[7].text = "PRIZE:";

        show(topPrizeCreditsIcon);

        refreshCredits( (int)m.credits );

    }

    /// <summary>
    /// Shows the round title and the track name with its one-based level.
    /// </summary>
    void refreshUpperInfoPanel(){

        raceInfoUPPER[0].text = getRoundName( m.round[ m.player.racingSeries ] );
        raceInfoUPPER[1].text = m.inventory[(int)itemCategory.track].items[ m.player.racingSeries ].name_title + "  LEVEL " + getTrackLevel();
    }


    /// <summary>
    /// Format 00 rounds to a whole number; for example, 3 wins in 40 races gives 7.5, shown as 08%.
    /// </summary>
    string getCareerWinsPercentage(){

        return calcCareerWinsPercentage().ToString("00")+"%";
    }

    float calcCareerWinsPercentage (){

        float playersWins = (float)m.player.wins;
        float playersRaces = (float)m.raceCount;

        // No races gives 0 rather than a division by zero.
        if (playersRaces == 0) {
            return 0;
        }

        float WinPercentage = playersWins/playersRaces*100;
        
        // Rates under 1 percent show as 0; for example, 1 win in 200 races gives 0.5, shown as
        // 00%.
        if (WinPercentage < 1) { WinPercentage = 0; }

        return WinPercentage;
    }

    /// <summary>
    /// Same rounding as single player, but a zero rate shows 0% rather than 00%.
    /// </summary>
    string getCareerWinsPercentageMP(){

        if (calcMPwinsPercentage() == 0) {
            return "0%";
        }

        return calcMPwinsPercentage().ToString("00")+"%";
    }

    public float calcMPwinsPercentage(){

        float playersWins = (float)m.player.wins_MP;
        float playersRaces = (float)m.raceCount_MP;

        if (playersRaces == 0) {
            return 0;
        }
        
        float WinPercentage = playersWins/playersRaces*100;
        
        if (WinPercentage < 1) { WinPercentage = 0; }

        return WinPercentage;
    }

    /// <summary>
    /// Uses the opponent's own wins and race count; unlike the player versions, it has no
    /// zero-races branch.
    /// </summary>
    string getOpponentWinsPercentage(){

        float playersWins = (float)m.Opponent.wins;
        float playersRaces = (float)m.Opponent.raceCount;

        float WinPercentage = playersWins/playersRaces*100;
        
        if (WinPercentage < 1) { WinPercentage = 0; }

        return WinPercentage.ToString("00")+"%";
    }


    /// <summary>
    /// Share of first-off-the-line results; with no races yet it shows --%.
    /// </summary>
    string getFirstoffline(){

        if (m.firstofflineRaceCount == 0){
            return "--%";
        }

        float pWin = (float)m.player.firstoffline;
        float pTotal = (float)m.firstofflineRaceCount;

        return (pWin/pTotal*100).ToString("00")+"%";
    }


    string getFirstofflineMP(){

        if (m.firstofflineRaceCount_MP == 0) {
            return "0%";
        }

        float pWin = (float)m.player.firstoffline_MP;
        float pTotal = (float)m.firstofflineRaceCount_MP;

        return (pWin/pTotal*100).ToString("00") + "%";
    }


    string getTrackLevel(){

        int level = m.level[ m.player.racingSeries ];
        // The stored level starts at 0 and is shown from 1; for example, stored 0 shows as 1.
        level ++;
        return level.ToString ();
    }


    /// <summary>
    /// Returns the player's name cut to 10 characters and uppercased; for example, speedracer99
    /// becomes SPEEDRACER. An empty name returns the fallback exactly as stored, without cutting or
    /// uppercasing.
    /// </summary>
    string getPlayername(){

        string txt = m.player.playername;
        if (txt == string.Empty){ return m.fallbackPlayername; }

        if (txt.Length > 10){
            txt = txt.Substring(0,10);           
        }

        txt = txt.ToUpper();
        return txt;
    }
    /// <summary>
    /// Same cut and uppercase for the network player's name, without an empty-name fallback.
    /// </summary>
    string getNetworkPlayername(){

        string txt = m.networkPlayer.playername;

        if (txt.Length > 10){
            txt = txt.Substring(0,10);           
        }

        txt = txt.ToUpper();
        return txt;
    }


    /// <summary>
    /// Maps rounds 1 to 4 to titles with an NGUI colour tag; any other round gives an empty string.
    /// </summary>
    string getRoundName(int roundID){

        string myRound = string.Empty;

        switch (roundID){

            case 1: myRound = "[f6d54f] ROUND 1 QUALIFYING"; break;
            case 2: myRound = "[f6d54f] ROUND 2 QUARTER-FINAL"; break;
            case 3: myRound = "[f6d54f] ROUND 3 SEMI-FINAL"; break;
            case 4: myRound = "[f6d54f] ROUND 4 FINAL"; break;
        }

        return myRound;
    }



    // UPGRADES HINT methods

    void hideHintUpgrades(){


        // The six hint helpers only show or hide their hint objects; refreshHints and the race
        // screens decide when.
        hide (HintUpgrades);
    }

    void showHintUpgrades(){


        show (HintUpgrades);
    }


    void hideHintTracks(){

        hide(HintTracks);

    }

    void showHintTracks(){

        show (HintTracks);

    }

    void hideHintBlueprinting(){

        hide (HintBlueprinting);
    }

    void showHintBlueprinting(){

        show (HintBlueprinting);
    }

    /// <summary>
    /// A checked box turns the game-services flag on and starts a login; unchecking only clears the
    /// flag. Either way prefs are saved.
    /// </summary>
    void gamecenterCHECKBOX( GameObject sender  ){
        
        UICheckbox chk = sender.GetComponent<UICheckbox>();
        bool isChecked = chk.isChecked;
        
        if ( isChecked ){

            m.gamecenter_active = true;

            GameServices.Login();

        } else 
        { 
            m.gamecenter_active = false;
        }
        
        m.savePrefs();
        Debug.Log ("gamecenter checkbox"+isChecked);
        
    }// gamecenterCHECKBOX

    /// <summary>
    /// Stores the tutorial preference and saves it.
    /// </summary>
    void helpCHECKBOX( GameObject sender  ){
        
        UICheckbox chk = sender.GetComponent<UICheckbox>();
        bool isChecked = chk.isChecked;
        
        if ( isChecked ){

            m.tutorial = true;

        } else 
        { 
            m.tutorial = false;
        }
        
        m.savePrefs();
        Debug.Log ("help checkbox detected");
        
    }// helpCHECKBOX

    /// <summary>
    /// Stores the sound preference and mutes or unmutes all audio through the global listener
    /// volume.
    /// </summary>
    void soundCHECKBOX( GameObject sender  ){
        
        UICheckbox chk = sender.GetComponent<UICheckbox>();
        bool isChecked = chk.isChecked;
        
        if ( isChecked ){

            m.soundOption = true;
            AudioListener.volume = 1;

        } else { 

            m.soundOption = false;
            AudioListener.volume = 0;
        }
        
        m.savePrefs();
        Debug.Log ("sound checkbox detected");
        
    }// soundCHECKBOX

    /// <summary>
    /// Copies the checkbox state straight into the tilt steering preference and saves it.
    /// </summary>
    public void OnTiltSteeringCheckbox (GameObject sender)
    {
        m.tiltSteering = sender.GetComponent <UICheckbox> ().isChecked;
        m.savePrefs ();
    }

    // Twitter share button
	IEnumerator tweetBTN(){

		// Only logs and yields one frame; no sharing happens here.
		Debug.Log ("tweet button disabled on android platform");
		
		yield return null;
	}


    /// <summary>
    /// Formats seconds as m:ss.mmm by truncation; for example, 75.25 gives 1 minute, 15 seconds and
    /// 250 milliseconds, shown as 1:15.250.
    /// </summary>
    public string getTimeFormatted (float input)
    {

        int mins = (int)(input/60);
        int secs = (int)(input%60);
        int milli = (int)((input*1000)%1000);

        return String.Format("{0:0}:{1:00}.{2:000}", mins, secs, milli);
    }

    /// <summary>
    /// Shows the loading image for 0.8 s, fades it out if it is still active, and hides it after a
    /// further 0.2 s.
    /// </summary>
    public IEnumerator loadingSplash()
    {
        show (loading);
        // BroadcastMessage plays the tweens on the loading object and its children, forward to
        // show and backward to fade out.
        loading.BroadcastMessage ("Play", true);

        yield return new WaitForSeconds (0.8f);

//  fade out loading image
        if (loading.activeInHierarchy) {
            // Only an active object gets the fade-out message.
            loading.BroadcastMessage ("Play", false);
        }

//  wait for visual fade out
       yield return new WaitForSeconds (0.2f);
       hide (loading);
    }



    /// <summary>
    /// All hiding and showing goes through NGUITools.SetActive rather than calling SetActive
    /// directly.
    /// </summary>
    public void hide(GameObject go){
        NGUITools.SetActive(go, false);
    }

    public void show(GameObject go){
        NGUITools.SetActive(go, true);
    }
}
