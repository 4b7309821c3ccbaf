/*
 * Shop screen for in-app purchases. It fills five price labels from the database's purchase list
 * and sends a tap on each item to the purchase manager by list index. On leaving, it refreshes the
 * credits, stage, track and livery UI so that new purchases show at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIBuyCash : MonoBehaviour{
	public UIIAPitem[] items;
	
	public UIprocessingPurchasePopup processingPopup;
	public UIButton restorePurchasesButton;
	public GameObject restorePurchasesLabels;
	
	/// <summary>
	/// The prices are filled in before the panel is shown, and the restore-purchases button and its
	/// labels are turned off each time the panel opens.
	/// </summary>
	public void Open(){
		refresh();
		gameObject.SetActive(true);
		
		restorePurchasesButton.enabled = false;
		restorePurchasesLabels.SetActive(false);
	}
	
	public void Close(){
		gameObject.SetActive(false);
	}
	
	public void OnProductListReceived(){
		refresh();
	}
	
	/// <summary>
	/// Reads purchase entries 0 to 4 by fixed index, so both the items array and the database list
	/// need at least five entries. Once everything is unlocked, entry 4 shows a fixed label and its
	/// button is disabled.
	/// </summary>
	public void refresh(){
		List<PurchaseData> data = Database.Instance.purchases;
		
		items[0].setPrice(data[0].formattedPrice);
		items[1].setPrice(data[1].formattedPrice);
		items[2].setPrice(data[2].formattedPrice);
		items[3].setPrice(data[3].formattedPrice);
		
		if(GameManager.Instance.EverythingUnlockedPurchased){
			items[4].setPrice("PURCHASED");
			items[4].button.isEnabled = false;
		}else{
			items[4].setPrice(data[4].formattedPrice);
		}
	}
	
	public void OnBackBtn(){
		Close();
		
		UIManager.Instance.refreshCredits((int)GameManager.Instance.credits);
		UIManager.Instance.refreshStageButtons();
		UIManager.Instance.tracksMenu.refresh();
		
		UIManager.Instance.refreshLiveryUI();
	}
	
	//tier1
	public void onItem00(){
		PurchaseData data = Database.Instance.purchases[0];
		PurchaseManager.RequestPurchase(data);
	}
	
	//tier3
	public void onItem01(){
		PurchaseData data = Database.Instance.purchases[1];
		PurchaseManager.RequestPurchase(data);
	}

	//tier6
	public void onItem02(){
		PurchaseData data = Database.Instance.purchases[2];
		PurchaseManager.RequestPurchase(data);
	}
	
	//tier10
	public void onItem03(){
		PurchaseData data = Database.Instance.purchases[3];
		PurchaseManager.RequestPurchase(data);
	}
	
	public void OnUnlockEverythingBtn(){
		PurchaseData data = Database.Instance.purchases[4];
		PurchaseManager.RequestPurchase(data);
	}

	public void OnRestorePurchasesBtn(){
		
	}
	
	/// <summary>
	/// Unity reports the Android back key as Escape, so the back key leaves the shop the same way
	/// the back button does.
	/// </summary>
	void Update(){		
		if(Input.GetKeyUp(KeyCode.Escape)){
			OnBackBtn();
		}
	}

}
