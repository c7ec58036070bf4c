// Stand-in for Prime31's GooglePurchase (plain stand-in, not the vendor's code). The billing stand-in never
// makes one: the inventory always answers an empty purchase list.
public class GooglePurchase
{
	public enum GooglePurchaseState
	{
		Purchased,
	}

	public string productId;
	public GooglePurchaseState purchaseState;
}
