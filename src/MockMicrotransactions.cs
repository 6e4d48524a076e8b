using System;
using System.Collections.Generic;

/// <summary>
/// Editor store: answers the prices of the store's products in its table (characters have none, so
/// they keep their coin prices) and every purchase unpaid. Only a test sets PayNextPurchase, which
/// lets the next purchase through.
/// </summary>
public class MockMicrotransactions : Microtransactions
{
	public static bool PayNextPurchase = false;

	const string StorePrefix = "mock.";

	static readonly Dictionary<string, string> prices = new Dictionary<string, string>
	{
		{ "SmallCoinPack", "¥6.00" },
		{ "MediumCoinPack", "¥12.00" },
		{ "LargeCoinPack", "¥30.00" },
		{ "UnlockPack2", "¥6.00" },
		{ "UnlockPack3", "¥6.00" },
		{ "RemoveAds", "¥12.00" },
		{ "FreeCheckpoints", "¥6.00" }
	};

	public override void RequestProductData(string[] ids, Action<Microtransactions.ProductDataResult> cb)
	{
		List<ProductData> result = new List<ProductData>();
		foreach (string id in ids)
		{
			string price;
			if (prices.TryGetValue(id, out price))
			{
				result.Add(new ProductData { ProductId = StorePrefix + id, FormattedPrice = price });
			}
		}
		cb(new ProductDataResult { success = true, result = result });
	}

	public override string GetProductName(string storeProductId)
	{
		return storeProductId.StartsWith(StorePrefix) ? storeProductId.Substring(StorePrefix.Length) : storeProductId;
	}

	public override void BuyProduct(string id, bool autoConsume, Action<Microtransactions.BuyProductResult> cb)
	{
		BuyProductResult result = new BuyProductResult();
		if (PayNextPurchase)
		{
			PayNextPurchase = false;
			result.success = true;
			Logger.Log("MockMicrotransactions: " + id + " paid" + (autoConsume ? " and consumed" : ""));
		}
		else
		{
			result.error = "Payment not completed: " + id + " unpaid";
			Logger.Log("MockMicrotransactions: " + result.error);
		}
		cb(result);
	}
}
