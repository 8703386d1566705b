/// <summary>
/// The store's answer to a purchase; the message is set for errors.
/// </summary>
public class FlowPlayPurchaseResponse
{
	public PurchaseResponseKind ResponseKind { get; set; }

	public string ResponseMessage { get; set; }
}
