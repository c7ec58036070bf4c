// Stand-in for Prime31's GoogleSkuInfo (plain stand-in, not the vendor's code): an asked sku and its price string.
public class GoogleSkuInfo
{
	public string productId;
	public string price;
}
