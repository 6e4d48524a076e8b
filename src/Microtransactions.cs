using System;
using System.Collections.Generic;

/// <summary>
/// In-app purchase service.
/// </summary>
public abstract class Microtransactions
{
	public class ProductDataResult
	{
		public bool success;
		public IEnumerable<ProductData> result;
	}

	public class BuyProductResult
	{
		public bool success;
		public string error;
	}

	public abstract void RequestProductData(string[] ids, Action<Microtransactions.ProductDataResult> cb);

	/// <summary>
	/// The game's product name (Products or CharacterId) for a store product id.
	/// </summary>
	public abstract string GetProductName(string storeProductId);

	public void BuyProduct(string id, Action<Microtransactions.BuyProductResult> cb)
	{
		BuyProduct(id, false, cb);
	}

	public abstract void BuyProduct(string id, bool autoConsume, Action<Microtransactions.BuyProductResult> cb);
}
