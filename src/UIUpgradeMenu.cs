/*
 * Upgrade garage: opening clears the track and CPU vehicle, freezes the player's rigidbody and
 * swaps the main menu for this panel and the store background. It then selects the engine category
 * and refreshes stage buttons, credits and sliders. Closing reverses those steps, restores the
 * main menu camera and saves preferences; Escape closes unless a popup is open.
 */
using UnityEngine;

public class UIUpgradeMenu : MonoBehaviour {
	
	public void Open ()
	{
		
		//despawn garage vehicle (it is rendered to texture, otherwise it would overlap vehicles that are rendered in garage)
		GameManager.Instance.despawnTrack();
		GameManager.Instance.player.go.GetComponent<Rigidbody>().isKinematic = true;
		GameManager.Instance.despawnCPUvehicle();
		
			
		UIManager.Instance.mainmenu.close();
		gameObject.SetActive(true);
		
		UIManager.Instance.storeBG.gameObject.SetActive(true);
		
		UIManager.Instance.selectCategory(itemCategory.engine);
		UIManager.Instance.refreshStageButtons();
		UIManager.Instance.refreshCredits((int)GameManager.Instance.credits);
		UIManager.Instance.refreshSliders();
		// Reselects the previously selected stage once the engine category is active.
		UIManager.Instance.selectStage(UIManager.Instance.sel.stage);
	}
	
	public void Close ()
	{
		
		GameManager.Instance.respawnTrack(GameManager.Instance.player.racingSeries);
		GameManager.Instance.player.go.GetComponent<Rigidbody>().isKinematic = false;
		GameManager.Instance.spawnCPUvehicle();
		
		GameManager.Instance.cam.activateMainMenuCamera();
		
		
		UIManager.Instance.verifySelection();
		UIManager.Instance.storeBG.SetActive(false);
		gameObject.SetActive(false);
		UIManager.Instance.mainmenu.open();
		
		GameManager.Instance.savePrefs();
	}
	
	void Update()
	{
		if(Input.GetKeyUp(KeyCode.Escape) 
		   && !UIManager.Instance.confirmPurchasePopup.gameObject.activeInHierarchy
		   && !UIManager.Instance.buyCashMenu.gameObject.activeInHierarchy
		   && !UIManager.Instance.notEnoughCreditsPopup.gameObject.activeInHierarchy)
		{
			Close();
		}
	}
}
