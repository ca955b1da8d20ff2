// Stand-in for the Google Play billing plugin: products from data/store.json; purchases stay unpaid unless a test turns payment on.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

public class IAPProduct
{
	public string productId;
	public string title;
	public string price;

	public override string ToString()
	{
		return productId + " " + title + " " + price;
	}
}

public static class GoogleIABManager
{
	public static event Action billingSupportedEvent;

	internal static void BillingSupported()
	{
		if(billingSupportedEvent != null) billingSupportedEvent();
	}
}

public static class IAP
{
	private static bool testPayment;

	/// <summary>
	/// For tests only: whether purchases are paid. Nothing in the game calls it.
	/// </summary>
	public static void SetTestPayment(bool pays)
	{
		testPayment = pays;
	}

	public static void init(string publicKey)
	{
		Console.WriteLine("[IAP] billing supported");
		GoogleIABManager.BillingSupported();
	}

	/// <summary>
	/// Answers the store's products for the Google Play ids asked for; unknown ids are left out.
	/// </summary>
	public static void requestProductData(string[] iosProductIds, string[] androidProductIds, Action<List<IAPProduct>> completionHandler)
	{
		JObject store = PluginRunner.ReadData("store.json");
		List<IAPProduct> products = new List<IAPProduct>();
		foreach(string id in androidProductIds)
		{
			JToken item = store != null ? store[id] : null;
			if(item != null)
			{
				products.Add(new IAPProduct { productId = id, title = (string)item["title"], price = (string)item["price"] });
			}
		}
		Console.WriteLine("[IAP] " + products.Count + " of " + androidProductIds.Length + " products found");
		completionHandler(products);
	}

	public static void purchaseConsumableProduct(string productId, Action<bool, string, string> completionHandler)
	{
		JObject store = PluginRunner.ReadData("store.json");
		string error = store == null || store[productId] == null ? "unknown product" : testPayment ? null : "unpaid";
		Console.WriteLine("[IAP] purchase " + productId + ": " + (error ?? "paid"));
		completionHandler(error == null, productId, error);
	}
}
