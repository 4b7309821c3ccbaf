/*
 * Main menu panel whose button handlers route to the track, options, store or multiplayer lobby
 * screens and then hide this panel. The ui field is set in Start, so the handlers rely on Start
 * having run. Escape opens the quit popup unless the cash menu is showing.
 */
using UnityEngine;

public class UIMainMenu : MonoBehaviour {
	private UIManager ui;
	public matchmaker Matchmaker;
	
	public TweenScale raceType_box;
	public TweenColor raceType_bg;
	
	
	// Use this for initialization
	void Start () {
		ui = UIManager.Instance;
	}
	
	public void open ()
	{
		NGUITools.SetActive(this.gameObject, true);
	}
	
	public void close ()
	{
		NGUITools.SetActive(this.gameObject, false);
	}
	
	void Update ()
	{
		if(Input.GetKeyUp(KeyCode.Escape) && !UIManager.Instance.buyCashMenu.gameObject.activeInHierarchy)          
		{
			UIManager.Instance.androidQuitPopup.Open();
		}
	}
	
	
	/// <summary>
	/// Unlike singleplayerGameBTN, this also tweens the race-type popup shut before opening the
	/// tracks menu.
	/// </summary>
	private void raceBTN ()
	{
		ui.verifySelection();
		closeRaceTypePopup();
		ui.tracksMenu.open(UITracksMenu.trackMenuMode.singleplayer);
		close();
	}

	private void leaderboardBTN ()
	{
		GameServices.ShowNativePopup();
	}
	
	private void optionsBTN ()
	{
		ui.optionsMenu.Open();
		close();
	}
	
	/// <summary>
	/// Entering the store clears the track and the CPU vehicle and makes the player's rigidbody
	/// kinematic. UIStoreMenu.OnBackBtn reverses each of these steps.
	/// </summary>
	public void storeBTN ()
	{
		ui.storeMenu.Open();
		close();
		
		//despawn garage vehicle (it is rendered to texture, otherwise it would overlap vehicles that are rendered in garage)
		GameManager.Instance.despawnTrack();
		GameManager.Instance.player.go.GetComponent<Rigidbody>().isKinematic = true;
		GameManager.Instance.despawnCPUvehicle();
		ui.cam.activeStoreCam(5);
	}
		
	private void singleplayerGameBTN ()
	{
		ui.verifySelection();
		ui.tracksMenu.open(UITracksMenu.trackMenuMode.singleplayer);
		close();
	}
	
	private void multiplayerGameBTN () 
	{
		ui.verifySelection();
		GameManager.Instance.enterMultiplayerLobby();
		close();
	}
	
	/// <summary>
	/// Play(false) runs both tweens backwards, shrinking the box and fading the background back
	/// out.
	/// </summary>
	private void closeRaceTypePopup () 
	{
		raceType_box.Play(false);
		raceType_bg.Play(false);
			
	}
	
	private void hide (GameObject go) {
		NGUITools.SetActive(go, false);
	}
	
	private void show (GameObject go) {
		NGUITools.SetActive(go, true);
	}
}
