/*
 * Declares only a product enum with the same names and numbers as CInApps.Products.
 */
using UnityEngine;

public class CStoreKit : MonoBehaviour
{
	public enum Products
	{
		Coins1 = 0,
		Coins2 = 1,
		Coins3 = 2,
		Coins4 = 3,
		Coins5 = 4,
	}
}
