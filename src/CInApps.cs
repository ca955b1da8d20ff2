using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// Wraps the IAP plugin for the five coin packs and maps store ids to Products and back.
/// </summary>
public class CInApps : MonoBehaviour
{
	public event Action<bool> GetProductListEvent;
	public event Action<Products?> PurchaseEvent;
	public event Action<bool> RestoreTransactionsEvent;

	public enum Products
	{
		Coins1 = 0,
		Coins2 = 1,
		Coins3 = 2,
		Coins4 = 3,
		Coins5 = 4,
	}

	private Dictionary<string, IAPProduct> _productList;

	private Dictionary<Products, string> ProductIdentifiers = new Dictionary<Products, string>() {
		{ Products.Coins1, "cz.garnezo.iconic.purchase1" },
		{ Products.Coins2, "cz.garnezo.iconic.purchase2" },
		{ Products.Coins3, "cz.garnezo.iconic.purchase3" },
		{ Products.Coins4, "cz.garnezo.iconic.purchase4" },
		{ Products.Coins5, "cz.garnezo.iconic.purchase5" }
	};

	/// <summary>
	/// Reverse of ProductIdentifiers, so both tables must list the same pairs.
	/// </summary>
	private Dictionary<string, Products> ProductsDict = new Dictionary<string, Products>() {
		{ "cz.garnezo.iconic.purchase1", Products.Coins1 },
		{ "cz.garnezo.iconic.purchase2", Products.Coins2 },
		{ "cz.garnezo.iconic.purchase3", Products.Coins3 },
		{ "cz.garnezo.iconic.purchase4", Products.Coins4 },
		{ "cz.garnezo.iconic.purchase5", Products.Coins5 }
	};

	/// <summary>
	/// Public interface to initialize in-apps.
	/// </summary>
	public void Init()
	{		
		// Product data is requested only after billing reports support.
		GoogleIABManager.billingSupportedEvent += onInitSuccess;

		string googlePublicKey = "GOOGLE_PLAY_PUBLIC_KEY_PLACEHOLDER";
		IAP.init(googlePublicKey);
	}
	
	/// <summary>
	/// Called from IAP plugin when billing is ready for getting product data and processing purchases.
	/// </summary>
	private void onInitSuccess()
	{
		Debug.Log("Google Billing initialized");

		UpdateProductList();

		// Unsubscribes so that a later billingSupportedEvent does not request the list again.
		GoogleIABManager.billingSupportedEvent -= onInitSuccess;
	}

	/// <summary>
	/// Receives the list of products after querying the Google Play Billing API.
	/// </summary>
	/// <param name="productList">Product list.</param>
	private void productListReceived(List<IAPProduct> productList)
	{
		if (productList != null && productList.Count > 0)
		{
			Debug.Log("Product list received");

			if (productList.Count != ProductIdentifiers.Count)
				Debug.LogWarning("InApps: Returned product list does not contain all products asked for!");

			// Keyed by store id. ToDictionary throws on a duplicate productId.
			_productList = productList.ToDictionary(p => p.productId);

			// send the call back that there are products available
			if (GetProductListEvent != null)
				GetProductListEvent(true);
		}
		else
		{
			Debug.LogWarning("InApps: Product list returned empty!");

			// send the call back that there are no products available
			if (GetProductListEvent != null)
				GetProductListEvent(false);
		}
	}

	/// <summary>
	/// Purchases one of the game products.
	/// </summary>
	/// <param name="product">Product.</param>
	public void Purchase(Products product)
	{
		string productIdentifier = null;		
		Debug.Log("InApps: Initializing purchase of " + product);

		// A product with no identifier is ignored without any event.
		if (ProductIdentifiers.TryGetValue(product, out productIdentifier))
			IAP.purchaseConsumableProduct(productIdentifier, purchaseEvent);
	}

	/// <summary>
	/// Purchases completed event.
	/// </summary>
	/// <param name="productId">Purchased product identifier.</param>
	private void purchaseEvent(bool success, string productId, string error)
	{
		// Listeners get the product on success and null on failure. A success with an unknown id
		// raises no event.
		if (success)
		{
			Debug.Log("InApps: Purchase completed successfuly: " + productId);

			if (PurchaseEvent != null)
			{
				if (ProductsDict.ContainsKey(productId))
				{
					Products purchasedProduct = ProductsDict[productId];
					PurchaseEvent(purchasedProduct);
				}
				else
					Debug.LogError("Purchased item's identifier doesn't match any product enumeration!");
			}
		}
		else
		{
			Debug.LogError("InApps: Purchase failed with error: " + error);

			if (PurchaseEvent != null)
				PurchaseEvent(null);
		}
	}

	/// <summary>
	/// Gets the selected product.
	/// </summary>
	/// <returns>The product.</returns>
	public IAPProduct GetProduct(Products productEnum)
	{
		IAPProduct product;
		// Null when the store did not return this product.
		if (ProductIdentifiers.ContainsKey(productEnum) && _productList.TryGetValue(ProductIdentifiers[productEnum], out product))
			return product;
		else
			return null;
	}

	/// <summary>
	/// Request price info and title of products.
	/// </summary>
	public void UpdateProductList()
	{
		string[] productIdentifiersList = new string[ProductIdentifiers.Count];
		ProductIdentifiers.Values.CopyTo(productIdentifiersList, 0);

		Debug.Log("Requesting Google Play Products");
		// Requests every id in ProductIdentifiers in one call.
		IAP.requestProductData(null, productIdentifiersList, productListReceived);
	}
}
