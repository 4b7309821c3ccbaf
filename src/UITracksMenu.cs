/*
 * Track selection screen for four track series. refresh draws every track button from inventory
 * category 3: owned tracks show their level, the rest show the price and the level needed. The
 * lane buttons mirror the player's lane. Tapping a track saves preferences, then buys it or, in
 * singleplayer mode, starts a race. Setup must run before the other methods, since they all read
 * GameManager through m.
 */
using UnityEngine;

public class UITracksMenu : MonoBehaviour {
	
	public enum trackMenuMode {singleplayer, multiplayer};
	/// <summary>
	/// Cached GameManager instance, null until Setup runs.
	/// </summary>
	private GameManager m;
	/// <summary>
	/// Set by open; only singleplayer lets an owned track start a race.
	/// </summary>
	private trackMenuMode mode;
	
	public UITrackButton[] trackButtons;
	public UIselectLaneBtn leftLaneBtn, rightLaneBtn;
	public UILabel trackMenuHint;
	
	public void Setup() {
		m = GameManager.Instance;
	}
	
	public void open (trackMenuMode newMode) {
		mode = newMode;
		show(this.gameObject);
		refresh();
	}
	
	void Update()
	{
		if(Input.GetKeyUp(KeyCode.Escape) 
		   && !UIManager.Instance.confirmPurchasePopup.gameObject.activeInHierarchy
		   && !UIManager.Instance.buyCashMenu.gameObject.activeInHierarchy
		   && !UIManager.Instance.notEnoughCreditsPopup.gameObject.activeInHierarchy)
		{
			backBTN();
		}
	}

	// EVENT HANDLERS _________________________________________
	private void track01BTN () {
		selectSeries(0);
	}
	private void track02BTN () {
		selectSeries(1);
	}
	private void track03BTN () {
		selectSeries(2);
	}
	private void track04BTN () {
		selectSeries(3);
	}
	
	private void leftLaneBTN () {
		m.setLaneLeft();
		leftLaneBtn.setSelected();
		rightLaneBtn.setUnselected();
	}
	
	private void rightLaneBTN () {
		m.setLaneRight();
		leftLaneBtn.setUnselected();
		rightLaneBtn.setSelected();
	}
	
	private void backBTN () {
		UIManager.Instance.cam.activateMainMenuCamera();
		m.savePrefs();
		UIManager.Instance.mainmenu.open();
		close();
	}

	// GAMEPLAY FUNCTIONS _________________________________
	private void selectSeries (int trackID) {
		m.savePrefs();
		
		
		bool owned = m.inventory[3].items[trackID].purchased;
		if (!owned)
		{
			buyTrack(trackID);
		}
		else if (owned && mode==trackMenuMode.singleplayer)
		{
			m.StartCoroutine(m.startSingleplayerRace(trackID));
		}

	}
	
	private void buyTrack (int trackID) {
		itemBaseClass item = new itemBaseClass();
		item.stage = trackID;
		item.cat = itemCategory.track;
		item.price = m.getPrice(item);
		item.canAfford = m.CanAfford(item.price);
		item.purchased = m.inventory[(int)3].items[item.stage].purchased;
		
		//calculate track level, check if sufficient to unlock track by level
		int levelRequired = m.inventory[(int)item.cat].items[item.stage].levelRequiredToUnlock;
		
		// The previous track's stored level plus one is compared with levelRequiredToUnlock; the
		// first track has no previous track and uses 0. E.g. level[0] = 4 gives 5, enough for a
		// track needing 5.
		int prevTrackLevel = 0;
		if(item.stage>0)
		{
			prevTrackLevel = m.level[item.stage-1]+1;
		}
		
		// Meeting the level turns the purchase into a free, affordable one; otherwise the normal
		// price and affordability stand.
		if(prevTrackLevel>=levelRequired)
		{
			item.canAfford = true;
			item.price = 0;
		}
		
		m.StartCoroutine(m.makePurchase(item));
		// StartCoroutine runs makePurchase only up to its first yield before refresh redraws, so
		// changes made after that yield are not shown by this call.
		refresh();
	}
	
	// INTERFACE FUNCTIONS ________________________________
	public void refresh() {
		
		//select lane button
		if(m.player.lane == 1)
		{
			leftLaneBtn.setSelected();
			rightLaneBtn.setUnselected();
		}
		else if(m.player.lane == 2)
		{
			leftLaneBtn.setUnselected();
			rightLaneBtn.setSelected();
		}
			
		
		// One item is reused for every button, and each field is reassigned per stage before use.
		itemBaseClass item = new itemBaseClass();
		item.cat = itemCategory.track;
		// The loop count comes from trackButtons.Length, so m.level and the track inventory need
		// at least that many entries.
		for (int i = 0; i < trackButtons.Length; i++) {
			
			item.stage = i;
			item.price = m.getPrice(item);
			item.canAfford = m.CanAfford(item.price);
			item.purchased = m.inventory[(int)item.cat].items[item.stage].purchased;
			
			trackButtons[item.stage].setPrice(item.price, item.canAfford);
			
			// The stored level is shown plus one, e.g. 0 displays LEVEL 1.
			int currentTrackLevel = m.level[i]+1;
			
			int levelRequired = m.inventory[(int)item.cat].items[item.stage].levelRequiredToUnlock;
			
			int prevTrackLevel = 0;
			if(i>0)
			{
				prevTrackLevel = m.level[i-1]+1;
			}
			
			if(item.purchased)
			{
				trackButtons[item.stage].setUnlocked();
				trackButtons[item.stage].setUnlockedLevel(currentTrackLevel);
			}
			else
			{
				trackButtons[item.stage].setLocked();
				trackButtons[item.stage].setLockedLevel(prevTrackLevel, levelRequired);
			}
			
			
			
		}
		
		// The hint stays up until the fourth track, index 3, is owned.
		if(m.inventory[3].items[3].purchased)
		{
			hide(trackMenuHint.gameObject);
		}
		else
		{
			show(trackMenuHint.gameObject);
		}
	}
	
	public void close() {
		hide(this.gameObject);
	}
	
	private void hide (GameObject go) {
		NGUITools.SetActive(go, false);
	}
	
	private void show (GameObject go) {
		NGUITools.SetActive(go, true);
	}
	
}
