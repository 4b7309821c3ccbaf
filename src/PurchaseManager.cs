using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Talks to the billing store: fetches the product prices and runs a purchase through the
/// buy-cash menu's processing popup. The store answers on a later frame.
/// </summary>
public static class PurchaseManager {
	
	public static void Init(){
		List<PurchaseData> purchases = Database.Instance.purchases;
		string[] productIds = new string[purchases.Count];
		for(int i = 0; i < purchases.Count; i++) productIds[i] = purchases[i].productId;
		
		BillingStore.RequestProducts(productIds, OnProductsReceived);
	}
	
	private static void OnProductsReceived(List<StoreProduct> products){
		foreach(StoreProduct product in products){
			PurchaseData data = Database.Instance.purchases.Find(x => x.productId == product.productId);
			if(data != null) data.formattedPrice = product.formattedPrice;
		}
		UIManager.Instance.buyCashMenu.OnProductListReceived();
	}
	
	public static void RequestPurchase(PurchaseData data){
		UIManager.Instance.buyCashMenu.processingPopup.Open();
		BillingStore.Purchase(data.productId, paid => OnPurchaseResult(data, paid));
	}
	
	private static void OnPurchaseResult(PurchaseData data, bool paid){
		UIManager ui = UIManager.Instance;
		UIBuyCash menu = ui.buyCashMenu;
		if(!paid){
			menu.processingPopup.SetAsCancelled();
			return;
		}
		
		GameManager m = GameManager.Instance;
		// The 5th purchase unlocks everything; the others are credit packs.
		if(Database.Instance.purchases.IndexOf(data) == 4){
			m.EverythingUnlockedPurchased = true;
			foreach(itemType type in m.inventory)
				foreach(itemBaseClass item in type.items) item.purchased = true;
		}else{
			m.addCredits(data.credits);
			ui.PurchaseCreditsAnim(data.credits);
			ui.BuyCashAudioSequence();
		}
		
		m.savePrefs();
		menu.refresh();
		menu.processingPopup.Close();
	}
}
