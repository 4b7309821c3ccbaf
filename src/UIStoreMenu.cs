/*
 * Store hub that opens the helmet or paint menu and then closes itself. Going back reopens the
 * main menu, respawns the player's track and the CPU vehicle, and makes the player's rigidbody
 * non-kinematic again. This undoes what UIMainMenu.storeBTN did on entry; it then hides the store
 * background. Escape does the same unless a popup is open.
 */
using UnityEngine;

public class UIStoreMenu : MonoBehaviour
{
	public void Open ()
	{
		gameObject.SetActive(true);
		
	}
	
	public void Close ()
	{
		gameObject.SetActive(false);
	}
	
	public void OnBackBtn ()
	{
		UIManager.Instance.mainmenu.open();
		
		
		GameManager.Instance.respawnTrack(GameManager.Instance.player.racingSeries);
		GameManager.Instance.player.go.GetComponent<Rigidbody>().isKinematic = false;
		GameManager.Instance.spawnCPUvehicle();
		
		UIManager.Instance.cam.activateMainMenuCamera();
		UIManager.Instance.storeBG.SetActive(false);
		UIManager.Instance.cam.activateMainMenuCamera();
		Close();
	}
	
	public void OnHelmetsBtn ()
	{
		UIManager.Instance.helmetsMenu.Open();
		Close();
	}
	
	public void OnPaintBtn ()
	{
		UIManager.Instance.PaintMenu.Open();
		Close();
	}
	
	void Update()
	{
		if(Input.GetKeyUp(KeyCode.Escape) 
		   && !UIManager.Instance.confirmPurchasePopup.gameObject.activeInHierarchy
		   && !UIManager.Instance.buyCashMenu.gameObject.activeInHierarchy
		   && !UIManager.Instance.notEnoughCreditsPopup.gameObject.activeInHierarchy)
		{
			OnBackBtn();
		}
	}
}
