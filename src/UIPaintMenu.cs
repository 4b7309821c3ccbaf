/*
 * Livery picker: opening frees unused assets, sets both UIManager livery selections to the
 * player's livery and applies it to the car. Going back returns to the store, runs verifyLivery
 * and frees unused assets again. Escape does the same unless a popup is open.
 */
using UnityEngine;

public class UIPaintMenu : MonoBehaviour
{
	public void Open ()
	{
		gameObject.SetActive(true);
		Resources.UnloadUnusedAssets();
		
		UIManager.Instance.liverySelUI = UIManager.Instance.liverySel = GameManager.Instance.player.livery;
		GameManager.Instance.player.controller.setLivery(GameManager.Instance.storeLiveries[UIManager.Instance.liverySel]);
		UIManager.Instance.refreshLiveryUI();
	}
	
	public void Close ()
	{
		gameObject.SetActive(false);
	}
	
	public void OnBackBtn ()
	{
		UIManager.Instance.storeMenu.Open();
		Close();	
		UIManager.Instance.verifyLivery();
		
		Resources.UnloadUnusedAssets();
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
