// Stand-in for Prime31's Google In-App Billing plug-in: calls are logged, and every purchase is
// answered as not paid, except those a test's own call allows (paidPurchasesForTest, internal to
// this assembly and its tests).
using System;

public class GooglePurchase
{
	public string productId;
	public string orderId;
}

public static class GoogleIABManager
{
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;

	internal static void OnPurchaseSucceeded(GooglePurchase purchase)
	{
		if (purchaseSucceededEvent != null)
		{
			purchaseSucceededEvent(purchase);
		}
	}

	internal static void OnPurchaseFailed(string error)
	{
		if (purchaseFailedEvent != null)
		{
			purchaseFailedEvent(error);
		}
	}
}

public static class GoogleIAB
{
	// How many of the next purchases pay; only tests set it.
	internal static int paidPurchasesForTest;
	static int lastOrderId;

	public static void init(string publicKey)
	{
		PluginLog.Call("GoogleIAB.init", publicKey);
	}

	public static void purchaseProduct(string sku)
	{
		PluginLog.Call("GoogleIAB.purchaseProduct", sku);
		if (paidPurchasesForTest > 0)
		{
			paidPurchasesForTest--;
			GooglePurchase purchase = new GooglePurchase();
			purchase.productId = sku;
			purchase.orderId = "order" + (++lastOrderId);
			GoogleIABManager.OnPurchaseSucceeded(purchase);
			return;
		}
		GoogleIABManager.OnPurchaseFailed("purchase of " + sku + " not paid");
	}
}
