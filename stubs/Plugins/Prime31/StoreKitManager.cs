// Stand-in for Prime31 StoreKit's StoreKitManager: the events the App Store's answers arrive by.
using System;
using System.Collections.Generic;

public static class StoreKitManager
{
	/// <summary>When true, a successful purchase is finished at once (as StoreKitBinding.finishPendingTransaction would).</summary>
	public static bool autoConfirmTransactions = true;

	public static event Action<List<StoreKitProduct>> productListReceivedEvent;
	public static event Action<string> productListRequestFailedEvent;
	public static event Action<StoreKitTransaction> productPurchaseAwaitingConfirmationEvent;
	public static event Action<StoreKitTransaction> purchaseSuccessfulEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<string> purchaseCancelledEvent;

	internal static void OnProductListReceived(List<StoreKitProduct> products)
	{
		productListReceivedEvent?.Invoke(products);
	}

	internal static void OnPurchaseAwaitingConfirmation(StoreKitTransaction transaction)
	{
		productPurchaseAwaitingConfirmationEvent?.Invoke(transaction);
	}

	internal static void OnPurchaseSuccessful(StoreKitTransaction transaction)
	{
		purchaseSuccessfulEvent?.Invoke(transaction);
	}

	internal static void OnPurchaseFailed(string error)
	{
		purchaseFailedEvent?.Invoke(error);
	}
}
