// Stand-in for the DreamSky SDK: advertisements, mall, dashboard and billing. Each call prints what a player would have seen; billing answers unpaid.
using UnityEngine;

/// <summary>
/// The SDK's calls. The public fields only record that a call happened, for tests.
/// </summary>
public static class SkyNet
{
	public static bool AdvertisementVisible = false;
	public static int MallShownCount = 0;
	public static int DashboardShownCount = 0;
	public static string LastPurchaseRequested = null;

	public static void ShowAdvertisement()
	{
		AdvertisementVisible = true;
		Debug.Log("SkyNet: advertisement shown");
	}

	public static void HideAdvertisement()
	{
		AdvertisementVisible = false;
		Debug.Log("SkyNet: advertisement hidden");
	}

	public static void ShowDashboard()
	{
		DashboardShownCount++;
		Debug.Log("SkyNet: dashboard shown");
	}

	public static void ShowMall()
	{
		MallShownCount++;
		Debug.Log("SkyNet: mall shown");
	}

	/// <summary>
	/// Nothing is ever paid here, so nothing is granted.
	/// </summary>
	public static void PurchaseProduct(string productId)
	{
		LastPurchaseRequested = productId;
		Debug.Log("SkyNet: purchase of " + productId + " requested, not paid");
	}

	public static bool IsEnabled()
	{
		return true;
	}
}

/// <summary>
/// The SDK's single controller; target is the object its answers would go to.
/// </summary>
public class SkyNetSDKController
{
	private static SkyNetSDKController m_instance;

	public GameObject target;

	public static SkyNetSDKController SharedInstance()
	{
		if (m_instance == null)
		{
			m_instance = new SkyNetSDKController();
		}
		return m_instance;
	}
}
