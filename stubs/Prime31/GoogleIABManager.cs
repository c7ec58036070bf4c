// Stand-in for Prime31's Google IAB events, GoogleIABManager (plain stand-in, not the vendor's code).
// Fired by the GoogleIAB stand-in; purchaseSucceededEvent and consumePurchaseSucceededEvent never fire.
using System;
using System.Collections.Generic;

#pragma warning disable 0067 // events the stand-in never fires (nothing can be bought)
public static class GoogleIABManager
{
	public static event Action billingSupportedEvent;
	/// <summary>
	/// No call here raises billingNotSupportedEvent or queryInventoryFailedEvent, which the plugin
	/// raises when billing is unavailable or an inventory query fails.
	/// </summary>
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	internal static void FireBillingSupported()
	{
		if (billingSupportedEvent != null)
		{
			billingSupportedEvent();
		}
	}

	internal static void FireQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		if (queryInventorySucceededEvent != null)
		{
			queryInventorySucceededEvent(purchases, skus);
		}
	}

	internal static void FirePurchaseFailed(string error)
	{
		if (purchaseFailedEvent != null)
		{
			purchaseFailedEvent(error);
		}
	}

	internal static void FireConsumePurchaseFailed(string error)
	{
		if (consumePurchaseFailedEvent != null)
		{
			consumePurchaseFailedEvent(error);
		}
	}
}
