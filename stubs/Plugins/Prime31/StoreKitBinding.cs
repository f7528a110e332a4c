// Stand-in for Prime31 StoreKit's StoreKitBinding (the App Store): answers unpaid; every purchase fails.
using System;
using System.Collections.Generic;
using System.Text;

public static class StoreKitBinding
{
	/// <summary>The error every purchase fails with.</summary>
	public const string PurchaseError = "Cannot connect to iTunes Store: no payment is possible on this device";

	static readonly List<StoreKitTransaction> pendingTransactions = new List<StoreKitTransaction>();
	static int transactionCount;

	/// <summary>The product identifiers of the purchases asked for, in order.</summary>
	public static List<string> PurchaseRequests { get; } = new List<string>();

	public static bool canMakePayments()
	{
		return true;
	}

	/// <summary>Answers with one product per identifier; the store knows no prices, so none is shown.</summary>
	public static void requestProductData(string[] productIdentifiers)
	{
		List<StoreKitProduct> products = new List<StoreKitProduct>();
		foreach (string productIdentifier in productIdentifiers ?? new string[0])
		{
			products.Add(new StoreKitProduct
			{
				productIdentifier = productIdentifier,
				title = productIdentifier,
				description = string.Empty,
				price = string.Empty,
				currencySymbol = string.Empty,
				currencyCode = string.Empty,
				formattedPrice = "-",
			});
		}
		StoreKitManager.OnProductListReceived(products);
	}

	/// <summary>Nothing is ever paid: the purchase fails at once.</summary>
	public static void purchaseProduct(string productIdentifier, int quantity)
	{
		PurchaseRequests.Add(productIdentifier);
		StoreKitManager.OnPurchaseFailed(PurchaseError);
	}

	/// <summary>Finishes a transaction awaiting confirmation; the purchase then counts as successful.</summary>
	public static void finishPendingTransaction(string transactionIdentifier)
	{
		StoreKitTransaction transaction = pendingTransactions.Find(t => t.transactionIdentifier == transactionIdentifier);
		if (transaction == null)
		{
			return;
		}
		pendingTransactions.Remove(transaction);
		StoreKitManager.OnPurchaseSuccessful(transaction);
	}

	/// <summary>
	/// For tests only: the App Store reports a paid transaction for the product (awaiting confirmation unless
	/// StoreKitManager.autoConfirmTransactions). No game path calls this.
	/// </summary>
	public static StoreKitTransaction SimulatePaidTransactionForTests(string productIdentifier, int quantity = 1)
	{
		transactionCount++;
		StoreKitTransaction transaction = new StoreKitTransaction
		{
			productIdentifier = productIdentifier,
			transactionIdentifier = "TEST-TRANSACTION-" + transactionCount,
			quantity = quantity,
		};
		transaction.base64EncodedTransactionReceipt = Convert.ToBase64String(Encoding.UTF8.GetBytes(
			"{\"test-receipt\":\"" + transaction.transactionIdentifier + "\",\"product-id\":\"" + productIdentifier + "\"}"));
		pendingTransactions.Add(transaction);
		if (StoreKitManager.autoConfirmTransactions)
		{
			finishPendingTransaction(transaction.transactionIdentifier);
		}
		else
		{
			StoreKitManager.OnPurchaseAwaitingConfirmation(transaction);
		}
		return transaction;
	}
}
