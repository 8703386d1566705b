/// <summary>
/// How a pro purchase ended: bought, cancelled, or a store error.
/// </summary>
public enum PurchaseResponseKind
{
	SUCCESS,
	CANCEL,
	ERROR
}
