/*
 * Runs in-app purchases of game chunks. Purchase records the chunk and market in
 * mCurrentlyPurchasingChunk, turns the chunk into a product id, and sends it to the
 * virtual-currency binding, to SkyNet in DreamSky builds, or to IABAndroid. Results reach
 * PurchaseResult either at once after a successful virtual-currency buy or through the static
 * TJVirtualGoodsStoreManager events hooked in Start and unhooked in Stop. On success the chunk is
 * marked bought in PurchaseManager and the SkyNet advertisement is hidden. The purchase checks
 * fail until Start has run.
 */
using UnityEngine;

public class StoreKit : MonoBehaviour
{
	/// <summary>
	/// Set by Start and cleared by Stop; while false, every network or purchase check fails.
	/// </summary>
	private bool mEnabled = false;
	
	// used to make sure we don't spam a player with purchases.
	private bool mIsPurchasing = false;
	private float mTimeOutSeconds = 30.0f;
	/// <summary>
	/// Holds Time.realtimeSinceStartup at the start of the latest purchase, in seconds that ignore
	/// time scale.
	/// </summary>
	private float mPurchaseTimer = 0.0f;
	private bool mIsWaitingForSuccess = true;

	enum eMarket
	{
		None = 0, 	/*!< the place the user bought the hub. */
		Appstore,	/*!< Chunk was bought on the Apple app store */
		Google, 	/*!< Chunk was bought on the android market */
		Tapjoy,		/*!< Chuck was bought using TJ virtual currency */
		Dreamsky,	/*!< Chunk was bought using DreamSky virtual currency */
	};
	
	struct sTransaction
	{
		public PurchaseManager.GameChunk 	chunk;
		public eMarket 						market;
	};

	sTransaction mCurrentlyPurchasingChunk = new sTransaction();	/*!< The chunk that we're currently purchasing. I do this because
																	we sometimes don't get the event that we purchased a chunk back. */

	public void Start()
	{
		Debug.Log("StoreKit : Start");
		mEnabled = true;

		// DreamSky
		if (Game.Instance().GetIsDreamSkyVersion())
		{
			Debug.Log("Initialize Dreamsky");
		}
		
		// Start and Stop must be paired: the events are static, so a second Start without a Stop
		// adds the handlers again, and each event then runs its handler twice.
		TJVirtualGoodsStoreManager.purchaseSucceededEvent += vgPurchaseSucceededEvent;
		TJVirtualGoodsStoreManager.purchaseFailedEvent += vgPurchaseFailedEvent;
		TJVirtualGoodsStoreManager.restoreCompletedEvent += vgRestoreCompletedEvent;
	}

	public void Stop()
	{
		Debug.Log("StoreKit : Stop");
		TJVirtualGoodsStoreManager.purchaseSucceededEvent -= vgPurchaseSucceededEvent;
		TJVirtualGoodsStoreManager.purchaseFailedEvent -= vgPurchaseFailedEvent;
		TJVirtualGoodsStoreManager.restoreCompletedEvent -= vgRestoreCompletedEvent;
		
		mEnabled = false;
	}
	
	public bool IsPurchasing()
	{
		return mIsPurchasing;
	}

	/// <summary>
	/// Requires both that Start has run and that an internet connection is available.
	/// </summary>
	public bool CanMakeNetworkTransaction()
	{
		if (mEnabled == false)
		{
			Debug.Log("StoreKit : CanMakeNetworkTransaction failed - not enabled.");
			return false;
		}
		
		if (Game.Instance().IsInternetAvailable() == false)
		{
			Debug.Log("StoreKit : CanMakeNetworkTransaction - network not reachable.");
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Real-money purchases need only the network check; virtual currency also asks the binding,
	/// whose canMakePayments returns true.
	/// </summary>
	public bool CanMakePurchases(bool useVirtualCurrency)
	{
		if (CanMakeNetworkTransaction() == false)
		{
			return false;
		}

		bool canMakePurchases = false;
		if (useVirtualCurrency)
		{
			canMakePurchases = TJVirtualGoodsBinding.canMakePayments();
		}
		else
		{
			canMakePurchases = true;
		}
		
		return canMakePurchases;
	}
	
	/// <summary>
	/// Must stay in step with GetChunkFromProductId; a chunk that is not listed gives null, which
	/// Purchase treats as nothing to buy.
	/// </summary>
	private string GetProductName(PurchaseManager.GameChunk chunk)
	{
		string productName = null;
		
		switch(chunk)
		{
		case PurchaseManager.GameChunk.eNormalPack:
			productName = "normal_pack";
			break;
		case PurchaseManager.GameChunk.eInfernoPack:
			productName = "infernolevelpack";
			break;
		case PurchaseManager.GameChunk.eOuterRimPack:
			productName = "outerrimpack";
			break;
		case PurchaseManager.GameChunk.eMagnetPack:
			productName = "packofmagnets";
			break;
		case PurchaseManager.GameChunk.eForceFieldBreaker:
			productName = "packofforcefieldbreakers";
			break;
		case PurchaseManager.GameChunk.eInvincibility:
			productName = "packofinvincibility";
			break;
		case PurchaseManager.GameChunk.eScrapMultiplier:
			productName = "packofscrapmultiplier";
			break;
		case PurchaseManager.GameChunk.eConsummablesPack:
			productName = "consummablespack";
			break;
		case PurchaseManager.GameChunk.eSpaceBucksPack:
			productName = "spacebucks";
			break;
		case PurchaseManager.GameChunk.eSpaceBucksPack2:
			productName = "spacebucks2";
			break;
		case PurchaseManager.GameChunk.eSpaceBucksPack3:
			productName = "spacebucks3";
			break;
		case PurchaseManager.GameChunk.eSpaceBucksPack4:
			productName = "spacebucks4";
			break;
		case PurchaseManager.GameChunk.eNormalAndInferno:
			productName = "fullgameplusinferno";
			break;
		}
		
		Debug.Log("StoreKit : product name=" + productName);
		return productName;
	}

	private string GetProductIdentifier(PurchaseManager.GameChunk chunk)
	{
		return GetProductName(chunk);
	}

	/// <summary>
	/// Reverse of GetProductName with extra aliases: both packofinvincibility2 and
	/// packofinvincibility map to eInvincibility, and spacebucks1 as well as spacebucks map to
	/// eSpaceBucksPack; any other id logs an error and yields eInvalidChunk.
	/// </summary>
	PurchaseManager.GameChunk GetChunkFromProductId(string productId)
	{
		PurchaseManager.GameChunk chunk = PurchaseManager.GameChunk.eInvalidChunk;

		switch (productId)
		{
		case "normal_pack":
			chunk = PurchaseManager.GameChunk.eNormalPack;
			break;
		case "infernolevelpack":
			chunk = PurchaseManager.GameChunk.eInfernoPack;
			break;
		case "outerrimpack":
			chunk = PurchaseManager.GameChunk.eOuterRimPack;
			break;

		case "packofmagnets":
			chunk = PurchaseManager.GameChunk.eMagnetPack;
			break;
		case "packofforcefieldbreakers":
			chunk = PurchaseManager.GameChunk.eForceFieldBreaker;
			break;
		case "packofinvincibility":
			chunk = PurchaseManager.GameChunk.eInvincibility;
			break;
		case "packofinvincibility2":
			chunk = PurchaseManager.GameChunk.eInvincibility;
			break;
		case "packofscrapmultiplier":
			chunk = PurchaseManager.GameChunk.eScrapMultiplier;
			break;
		case "consummablespack":
			chunk = PurchaseManager.GameChunk.eConsummablesPack;
			break;

		case "spacebucks": 	// deprecated -- practice spacebucks
			chunk = PurchaseManager.GameChunk.eSpaceBucksPack;
			break;
		case "spacebucks1":
			chunk = PurchaseManager.GameChunk.eSpaceBucksPack;
			break;
		case "spacebucks2":
			chunk = PurchaseManager.GameChunk.eSpaceBucksPack2;
			break;
		case "spacebucks3":
			chunk = PurchaseManager.GameChunk.eSpaceBucksPack3;
			break;
		case "spacebucks4":
			chunk = PurchaseManager.GameChunk.eSpaceBucksPack4;
			break;
			
		case "fullgameplusinferno":
			chunk = PurchaseManager.GameChunk.eNormalAndInferno;
			break;
		default:
			Debug.LogError("StoreKit.GetChunkFromProductId saw unknown product Id: " + productId);
			break;
		}

		return chunk;
	}
	
	/// <summary>
	/// mIsPurchasing is cleared for both outcomes; on failure the product id is not looked at.
	/// </summary>
	private void PurchaseResult(string productId, bool success, bool wasAborted)
	{
		mIsPurchasing = false;
		if (success == true)
		{
			// this can happen if we attempt to purchase an item with one id but receive a 
			// conformation that a different one has successfully been purchased i.e. SKU mismatch.
			if (GetProductIdentifier(mCurrentlyPurchasingChunk.chunk) != productId)
			{	
				// Example: buying eSpaceBucksPack expects spacebucks; if the store reports
				// spacebucks1, the ids differ, the lookup still yields eSpaceBucksPack, and that
				// chunk is credited.
				PurchaseManager.GameChunk productChunk = GetChunkFromProductId(productId);
				Debug.Log("StoreKit.PurchaseResult - resetting chunk that was purchased from " + mCurrentlyPurchasingChunk.chunk + " to " + productChunk);
			
				mCurrentlyPurchasingChunk.chunk = productChunk;
			}
			Game.Instance().GetPurchasesManager().SetGameChunkPurchased((int)mCurrentlyPurchasingChunk.chunk, true);
			SkyNet.HideAdvertisement();
			Debug.Log("StoreKit : Purchase succeeded!");
		}
		else
		{
			Debug.Log("StoreKit : Purchase failed!");
		}
	}

	/// <summary>
	/// The market ends as Dreamsky for virtual currency or in DreamSky builds and as Google
	/// otherwise, and is kept in mCurrentlyPurchasingChunk.
	/// </summary>
	public void Purchase(PurchaseManager.GameChunk chunk, bool useVirtualCurrency)
	{
		mCurrentlyPurchasingChunk.market = eMarket.None;
		mCurrentlyPurchasingChunk.chunk = chunk;
		
		if(Game.Instance().GetIsDreamSkyVersion())
		{
			mCurrentlyPurchasingChunk.market = eMarket.Dreamsky;
		}
		else
		{
			mCurrentlyPurchasingChunk.market = eMarket.Google;
		}
		
		if (useVirtualCurrency)
		{
			mCurrentlyPurchasingChunk.market = eMarket.Dreamsky;
		}
		
		string productId = GetProductIdentifier(chunk);
		Debug.Log("StoreKit : Product identifier=" + productId);

		// A null id starts nothing: no purchasing flag, no timer and no store call.
		if (productId != null)
		{
			mIsPurchasing = true;
			mIsWaitingForSuccess = true;
			mPurchaseTimer = Time.realtimeSinceStartup;

			Debug.Log("StoreKit : purchasing product : '" + productId + "'");
			if (useVirtualCurrency)
			{
				PurchaseManager pm = Game.Instance().GetPurchasesManager();
				int cost = pm.GetVCurrencyCost(chunk);

				Debug.Log("StoreKit : purchasing " + productId + " at " + cost + " from Tapjoy. ++++++++++++++");
				// The binding spends the local balance synchronously, so success is reported here
				// at once instead of waiting for a store event; on failure the binding shows its
				// own dialog.
				if(TJVirtualGoodsBinding.PurchaseProduct(productId, cost))
				{
					PurchaseResult(productId, true, false);
				}
			}
			else if(Game.Instance().GetIsDreamSkyVersion())
			{	
				Debug.Log("StoreKit : purchasing " + productId + " from DreamSky.");
				// The SkyNet controller is pointed at this object before the request is made.
				SkyNetSDKController.SharedInstance().target = this.gameObject;
                SkyNet.PurchaseProduct(productId);
			}
			else
			{
                IABAndroid.purchaseProduct(productId);
			}
		}
	}

	/// <summary>
	/// Does nothing unless a real-money purchase is possible; RequestAllProducts repeats the same
	/// check.
	/// </summary>
	public void InitializePurchases()
	{
		if (CanMakePurchases(false) == false)
		{
			return;
		}

		RequestAllProducts();
	}

	public void RequestAllProducts()
	{
		if (CanMakePurchases(false) == false)
		{
			return;
		}
	}

	/// <summary>
	/// In DreamSky builds this logs whether SkyNet is enabled; the final message is logged whether
	/// or not the purchase check passed.
	/// </summary>
	public void RestorePurchases()
	{
        if (CanMakePurchases(false) == true)
		{
			if (Game.Instance().GetIsDreamSkyVersion())
			{
				//DreamSky
				if (SkyNetSDKController.SharedInstance() != null)
				{
					if (SkyNet.IsEnabled())
					{
						Debug.Log("SkyNet.IsEnabled() == true");
					}
					else
					{
						Debug.Log("SkyNet.IsEnabled() == false");
					}
				}
			}
		}
		Debug.Log("StoreKit : restoring completed transactions...");
	}
	
	/// <summary>
	/// Tapjoy success events take the same path as a direct success, crediting
	/// mCurrentlyPurchasingChunk after the id check.
	/// </summary>
	void vgPurchaseSucceededEvent(string productId)
	{
		Debug.Log("StoreKit : VG purchased product: " + productId);
		PurchaseResult(productId, true, false);
	}
	
	/// <summary>
	/// Failure passes an empty product id, which PurchaseResult ignores on the failure path.
	/// </summary>
	void vgPurchaseFailedEvent(string error)
	{
		Debug.Log("StoreKit : VG purchase failed with error: " + error);
		PurchaseResult("", false, false);
	}
	
	void vgRestoreCompletedEvent()
	{
		Debug.Log("StoreKit : VG restoreCompletedEvent");
	}
	
}
