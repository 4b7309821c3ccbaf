/*
 * Helmet picker: opening maps the player's helmet through storeHelmets into UIManager.helmetSel.
 * Closing keeps that selection only if inventory category 5 marks it purchased, otherwise it
 * reverts to the player's helmet, then saves preferences. Escape goes back to the store unless a
 * purchase, cash or credits popup is open.
 */
using UnityEngine;

public class UIHelmetsMenu : MonoBehaviour
{
	
	public void Open()
	{
		UIManager.Instance.helmetSel = GameManager.Instance.storeHelmets[GameManager.Instance.player.helmetID];
		UIManager.Instance.refreshHelmetUI();
		gameObject.SetActive(true);
	}
	
	public void Close()
	{
		// helmetSel is mapped through storeHelmets before indexing the inventory, the same mapping
		// used when it is written to helmetID.
		bool selectedHelmetOwned = GameManager.Instance.inventory[5].items[GameManager.Instance.storeHelmets[UIManager.Instance.helmetSel]].purchased;
		
		if(selectedHelmetOwned)
		{
			GameManager.Instance.player.helmetID = GameManager.Instance.storeHelmets[UIManager.Instance.helmetSel];
		}
		else
		{
			UIManager.Instance.helmetSel = GameManager.Instance.storeHelmets[GameManager.Instance.player.helmetID];
		}
		
		GameManager.Instance.savePrefs();
		UIManager.Instance.refreshHelmetUI();
		gameObject.SetActive(false);
	}
	
	public void OnBackBtn ()
	{
		UIManager.Instance.mainmenu.storeBTN();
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
