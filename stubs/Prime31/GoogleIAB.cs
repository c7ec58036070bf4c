// Stand-in for Prime31's Google IAB plugin call surface, GoogleIAB (plain stand-in, not the vendor's code).
// Billing is reported supported; the inventory answers the asked skus with no purchases; every purchase fails
// (UNPAID) and nothing can be consumed. Answers arrive through GoogleIABManager's events on the next frame.
using System.Collections.Generic;
using UnityEngine;

public static class GoogleIAB
{
	// The price every sku is listed with (no store is asked).
	private const string kPrice = "0.99";

	public static void init(string publicKey)
	{
		Host.Later(GoogleIABManager.FireBillingSupported);
	}

	public static void queryInventory(string[] skus)
	{
		List<GooglePurchase> purchases = new List<GooglePurchase>();
		List<GoogleSkuInfo> skuInfos = new List<GoogleSkuInfo>();
		if (skus != null)
		{
			for (int i = 0; i < skus.Length; i++)
			{
				GoogleSkuInfo info = new GoogleSkuInfo();
				info.productId = skus[i];
				info.price = kPrice;
				skuInfos.Add(info);
			}
		}
		Host.Later(() => GoogleIABManager.FireQueryInventorySucceeded(purchases, skuInfos));
	}

	public static void purchaseProduct(string sku)
	{
		string error = "UNPAID: no payment can be made here, " + sku + " was not bought";
		Host.Later(() => GoogleIABManager.FirePurchaseFailed(error));
	}

	public static void consumeProduct(string sku)
	{
		string error = "Item not owned: " + sku;
		Host.Later(() => GoogleIABManager.FireConsumePurchaseFailed(error));
	}

	public static void consumeProducts(string[] skus)
	{
		for (int i = 0; i < skus.Length; i++)
		{
			consumeProduct(skus[i]);
		}
	}
}
