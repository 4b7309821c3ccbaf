// Stand-in for the in-app billing plug-in: a local catalogue answering price queries and purchases (unpaid) on a later frame; not a real store.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using Stubs;

public class StoreProduct
{
	public string productId;
	public string formattedPrice;
}

public static class BillingStore
{
	// Only tests set this: purchases then come back paid.
	internal static bool PayForTests;
	static List<StoreProduct> catalogue;

	static StoreProduct find(string productId)
	{
		if (catalogue == null) catalogue = JsonConvert.DeserializeObject<List<StoreProduct>>(Later.Resource("catalogue.json"));
		return catalogue.Find(p => p.productId == productId);
	}

	// Answers on a later frame with the requested products that the catalogue has, in the order asked.
	public static void RequestProducts(string[] productIds, Action<List<StoreProduct>> onReceived)
	{
		var found = new List<StoreProduct>();
		foreach (string id in productIds)
		{
			var p = find(id);
			if (p != null) found.Add(new StoreProduct { productId = p.productId, formattedPrice = p.formattedPrice });
		}
		Debug.Log("Store: RequestProducts " + string.Join(" ", productIds) + " -> " + found.Count + " found");
		Later.Run(() => onReceived(found));
	}

	// Answers on a later frame: false (unpaid) unless a test set PayForTests.
	public static void Purchase(string productId, Action<bool> onResult)
	{
		bool paid = PayForTests && find(productId) != null;
		Debug.Log("Store: Purchase " + productId + (paid ? " -> paid" : " -> unpaid"));
		Later.Run(() => onResult(paid));
	}
}
