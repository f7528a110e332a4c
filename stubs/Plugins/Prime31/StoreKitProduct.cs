// Stand-in for Prime31 StoreKit's StoreKitProduct: a product as the App Store describes it.
public class StoreKitProduct
{
	public string productIdentifier;
	public string title;
	public string description;
	public string price;
	public string currencySymbol;
	public string currencyCode;
	public string formattedPrice;

	public override string ToString()
	{
		return string.Format("<StoreKitProduct>\nID: {0}\ntitle: {1}\ndescription: {2}\nprice: {3}\ncurrencysymbol: {4}\nformattedPrice: {5}\ncurrencyCode: {6}",
			productIdentifier, title, description, price, currencySymbol, formattedPrice, currencyCode);
	}
}
