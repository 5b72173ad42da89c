// Stand-in for Unity IAP's purchase button. No store exists here, so billing answers unpaid: a purchase completes
// only for a product that a test's own call has marked paid.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	/// <summary>
	/// The button that buys one product: init() readies it for productId, Purchase() answers through onPurchaseComplete or onPurchaseFailed.
	/// </summary>
	public class IAPButton : MonoBehaviour
	{
		public string productId;
		public Action<string> onPurchaseComplete;
		public Action<string, string> onPurchaseFailed;

		/// <summary>Products a test's own call has paid for; each pays for one purchase.</summary>
		public static readonly List<string> paidProducts = new List<string>();

		string readyProduct;

		public void init()
		{
			readyProduct = productId;
		}

		public void Purchase()
		{
			if (string.IsNullOrEmpty(readyProduct) || readyProduct != productId)
			{
				onPurchaseFailed?.Invoke(productId, "PurchasingUnavailable");
			}
			else if (paidProducts.Remove(productId))
			{
				onPurchaseComplete?.Invoke(productId);
			}
			else
			{
				onPurchaseFailed?.Invoke(productId, "PaymentDeclined");
			}
		}
	}
}
