/// <summary>
/// Holds two strings for one product: its id and its formatted price text.
/// </summary>
public class ProductData
{
	public string ProductId;
	public string FormattedPrice;
}
