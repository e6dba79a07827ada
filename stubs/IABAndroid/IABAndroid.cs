// Stand-in for the Google in-app billing plugin: a purchase is logged and always answers unpaid.
using UnityEngine;

/// <summary>
/// The plugin's purchase call. LastPurchaseRequested only records that a call happened, for tests.
/// </summary>
public static class IABAndroid
{
	public static string LastPurchaseRequested = null;

	/// <summary>
	/// Nothing is ever paid here, so nothing is granted.
	/// </summary>
	public static void purchaseProduct(string productId)
	{
		LastPurchaseRequested = productId;
		Debug.Log("IABAndroid: purchase of " + productId + " requested, not paid");
	}
}
