// Stand-in for Prime31 StoreKit's StoreKitTransaction: a paid transaction and its receipt.
public class StoreKitTransaction
{
	public string productIdentifier;
	public string transactionIdentifier;
	public string base64EncodedTransactionReceipt;
	public int quantity;

	public override string ToString()
	{
		return string.Format("<StoreKitTransaction>\nID: {0}\nReceipt: {1}\nQuantity: {2}\nTransaction ID: {3}",
			productIdentifier, base64EncodedTransactionReceipt, quantity, transactionIdentifier);
	}
}
