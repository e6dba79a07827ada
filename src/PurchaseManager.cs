/*
 * Tracks which store chunks the player owns, what each costs in the in-game currency, and the
 * timed shadow finger unlock, keeping all of it in PlayerPrefs. Init must run first: it sizes the
 * owned and available arrays from eGameChunkCount, loads the saved flags and applies build
 * overrides. Purchase requests go to the StoreKit object after an availability check.
 * SetGameChunkPurchased records a result, granting inventory or gold for consumable chunks and
 * storing an owned flag for the rest. It raises InternalStateUpdated for callers to read, and
 * nothing here clears it.
 */
using UnityEngine;

public class PurchaseManager
{
    /// <summary>
    /// Values double as indexes into IsConsumable, VGCost and the per-instance arrays, so the order
    /// here must match those tables. eGameChunkCount (13) is the array length, and eInvalidChunk
    /// (-1) is not a valid index.
    /// </summary>
    public enum GameChunk
    {
        eInvalidChunk = -1,
        eNormalPack,
        eInfernoPack,
        eMagnetPack,
        eScrapMultiplier,
        eForceFieldBreaker,
        eInvincibility,
        eConsummablesPack,
        eOuterRimPack,
        eSpaceBucksPack,
        eSpaceBucksPack2,
        eSpaceBucksPack3,
        eSpaceBucksPack4,
        eNormalAndInferno,
        eGameChunkCount
    };

    /// <summary>
    /// One entry per chunk in enum order. Consumable chunks grant items or gold on each call, are
    /// not stored as owned and are skipped by the web save.
    /// </summary>
    public static bool[] IsConsumable = new bool[]{
        false, /* eNormalPack */ 
        false, /* eInfernoPack */
        true, /* eMagnetPack */
        true, /* eScrapMultiplier */
        true, /* eForceFieldBreaker */
        true, /* eInvincibility */
        true, /* eConsummablesPack */
        false, /* eOuterRimPack */
        true, /* eSpaceBucksPack */
        true, /* eSpaceBucksPack2 */
        true, /* eSpaceBucksPack3 */
        true, /* eSpaceBucksPack4 */
        false /* eNormalAndInferno */
    };

    /// <summary>
    /// Cost per chunk, indexed like IsConsumable. The array is static, so Init's rewrite of the
    /// first entry applies to every instance. The currency packs and the combined pack are listed
    /// at zero.
    /// </summary>
    public static int[] VGCost = new int[]{
          1000,	/* eNormalPack */
           500,	/* eInfernoPack */
           300,	/* eMagnetPack */
           300,	/* eScrapMultiplier */
           300,	/* eForceFieldBreaker */
           300,	/* eInvincibility */
           600, /* eConsummablesPack */
           500, /* eOuterRimPack */
             0, /* eSpaceBucksPack */
             0, /* eSpaceBucksPack2 */
             0, /* eSpaceBucksPack3 */
             0, /* eSpaceBucksPack4 */
             0  /* eNormalAndInferno */
    };

    /// <summary>
    /// Owned flag per chunk, mirrored in PlayerPrefs under "GameChunkBought" plus the chunk index,
    /// e.g. GameChunkBought7 for eOuterRimPack.
    /// </summary>
    private bool[] m_chunksBought;

    private static int kShadowFingerUseDays = 0;
    private static int kShadowFingerUseHours = 1;
    private static int kShadowFingerUseMinutes = 0;
    /// <summary>
    /// Cooldown that IsShadowFingerAvailable measures from the stored use time: 0 days, 1 hour, 0
    /// minutes.
    /// </summary>
    private static System.TimeSpan kShadowFingerUseTimer = new System.TimeSpan(kShadowFingerUseDays, kShadowFingerUseHours, kShadowFingerUseMinutes, 0);

    /// <summary>
    /// Starts all true; only the first chunk is switched off, in non-lite builds.
    /// PurchaseNormalPack, PurchaseInfernoPack and Purchase all check it before calling the store.
    /// </summary>
    private bool[] m_chunkAvailableForPurchase;

    private bool m_internalStateUpdated;
    public bool InternalStateUpdated
    {
        get
        {
            return m_internalStateUpdated;
        }
        set
        {
            m_internalStateUpdated = value;
        }
    }

    /// <summary>
    /// The shadow finger time is read from PlayerPrefs once and then served from
    /// m_CachedShadowFingerTime. SetShadowFingerTime updates both together.
    /// </summary>
    bool m_HaveCachedShadowFingerTime;
    System.DateTime m_CachedShadowFingerTime;

    /// <summary>
    /// Can run again after startup: SaveToWeb calls it after a restore, so the flags just written
    /// by SetGameChunkPurchased are reloaded and the overrides reapplied.
    /// </summary>
    public void Init(bool isLiteVersion, bool isAmazonVersion, bool isDreamSkyVersion)
    {
        int chunks = (int)GameChunk.eGameChunkCount;
        m_chunksBought = new bool[chunks];
        // Any nonzero stored value counts as owned, and a missing key reads as 0, which means not
        // owned.
        for (int i = 0; i < chunks; i++)
			m_chunksBought[i] = (PlayerPrefs.GetInt("GameChunkBought" + i, 0) == 0) ? false : true;

		// Full builds own the first chunk (eNormalPack) outright. This override and the next live
		// only in memory, are reapplied on every Init and are not written to PlayerPrefs here.
		if (isLiteVersion == false)
		{
			m_chunksBought[0] = true;
		}

		// Amazon builds also own eInfernoPack (index 1) and eOuterRimPack (index 7).
		if (isAmazonVersion == true)
		{
			m_chunksBought[1] = true;
			m_chunksBought[7] = true; // Outer rim.
		}

		m_chunkAvailableForPurchase = new bool[chunks];
        for (int i = 0; i < chunks; i++)
            m_chunkAvailableForPurchase[i] = true;

        if (isLiteVersion == false)
        {
            m_chunkAvailableForPurchase[0] = false;
        }

		// The first chunk's price becomes 2000 in HD builds and 5000 otherwise, replacing the 1000
		// in the table.
		VGCost[0] = Game.Instance().GetIsHDVersion() ? 2000 : 5000;
		
        PlayerPrefs.Save();
    }




    /// <summary>
    /// chunkIn must be a valid index from 0 to 12. For consumables setIn is ignored and each call
    /// adds stock again; eConsummablesPack, for example, gives 3 magnets, 2 multipliers, 4 breakers
    /// and 1 invincibility. None of that is stored as an owned chunk.
    /// </summary>
    public void SetGameChunkPurchased(int chunkIn, bool setIn)
    {
        if(IsConsumable[chunkIn])
        {
            switch(chunkIn)
            {
                case (int)GameChunk.eMagnetPack:
                    Game.Instance().GetInventoryManager().AddItem(InventoryItem.EItemType.Magnet, 6);
                    break;

                case (int)GameChunk.eScrapMultiplier:
                    Game.Instance().GetInventoryManager().AddItem(InventoryItem.EItemType.ScrapMultiplier, 3);
                    break;

                case (int)GameChunk.eForceFieldBreaker:
                    Game.Instance().GetInventoryManager().AddItem(InventoryItem.EItemType.ForceFieldBreaker, 10);
                    break;

                case (int)GameChunk.eInvincibility:
                    Game.Instance().GetInventoryManager().AddItem(InventoryItem.EItemType.Invincibility, 2);
                    break;

                case (int)GameChunk.eConsummablesPack:
                    Game.Instance().GetInventoryManager().AddItem(InventoryItem.EItemType.Magnet, 3);
                    Game.Instance().GetInventoryManager().AddItem(InventoryItem.EItemType.ScrapMultiplier, 2);
                    Game.Instance().GetInventoryManager().AddItem(InventoryItem.EItemType.ForceFieldBreaker, 4);
                    Game.Instance().GetInventoryManager().AddItem(InventoryItem.EItemType.Invincibility, 1);
                    break;
                // The currency packs read the "gold" key, add 2000, 5000 or 20000 and write it
                // back. With 300 saved, this pack leaves 2300.
                case (int)GameChunk.eSpaceBucksPack:
                    int cash = PlayerPrefs.GetInt("gold", 0);
                    PlayerPrefs.SetInt("gold", 2000 + cash);
                    break;
                case (int)GameChunk.eSpaceBucksPack2:
                    PlayerPrefs.SetInt("gold", 5000 + PlayerPrefs.GetInt("gold", 0));
                    break;
                case (int)GameChunk.eSpaceBucksPack3:
                    PlayerPrefs.SetInt("gold", 20000 + PlayerPrefs.GetInt("gold", 0));
                    break;
				case (int)GameChunk.eSpaceBucksPack4:
					break;
                // Only reached by a consumable index without a case. Every consumable entry in the
                // table has one, so this just logs.
                default:
                    Debug.Log("Attempted to purchase erroneous package");
                    break;
            }
        }
        else
        {
            // Non-consumables store setIn both in memory and in PlayerPrefs, so a restore that
            // sends 0 clears ownership too.
            m_chunksBought[chunkIn] = setIn;
            int bought = setIn ? 1 : 0;
            PlayerPrefs.SetInt("GameChunkBought" + chunkIn, bought);
            Debug.Log("PurchaseManager.SetGameChunkPurchased set chunk " + chunkIn + " = " + bought);

            if (chunkIn == (int)GameChunk.eNormalAndInferno && bought == 1)
            {
                // When you have purchased the combined chunks - it should also set the 
                //  actual chunk purchase.
                m_chunksBought[(int)GameChunk.eNormalPack] = true;
                m_chunksBought[(int)GameChunk.eInfernoPack] = true;
                PlayerPrefs.SetInt("GameChunkBought" + (int)GameChunk.eNormalPack, 1);
                PlayerPrefs.SetInt("GameChunkBought" + (int)GameChunk.eInfernoPack, 1);
                Debug.Log("PurchaseManager.SetGameChunkPurchased saw " + GameChunk.eNormalAndInferno + " was purchased - setting " + GameChunk.eNormalPack + " and " + GameChunk.eInfernoPack + " to purchased!");
            }

            // InternalStateUpdated is raised only on this branch; consumable grants leave it
            // unchanged.
            PlayerPrefs.Save();
            InternalStateUpdated = true;
        }
    }

    /// <summary>
    /// Reads only the in-memory array, so it reflects Init and later SetGameChunkPurchased calls,
    /// not PlayerPrefs changes made since.
    /// </summary>
    public bool GetGameChunkPurchased(int chunkIn)
    {
        return m_chunksBought[chunkIn];
    }

    public bool GetIsChunkAvailableForPurchase(GameChunk chunk)
    {
        return m_chunkAvailableForPurchase[(int)chunk];
    }

    // Returns a common cost, that actually still displays as VC;
    //  SpaceBucks, and the "SB" icon are "VC." conceptually in the code
    //  (it's easier than doing a massive rename at this time.)
    public int GetVCurrencyCost(GameChunk chunk)
    {
        // eInvalidChunk or eGameChunkCount would index outside VGCost, so callers must pass a real
        // chunk.
        int index = (int)chunk;
        int cost = VGCost[index];
        return cost;
    }

    /// <summary>
    /// Same check and store call as Purchase; PurchaseGoods routes eNormalPack here. It does
    /// nothing when the chunk is unavailable, as in full builds.
    /// </summary>
    public void PurchaseNormalPack(bool useVirtualCurrency)
    {
        if (m_chunkAvailableForPurchase[(int)GameChunk.eNormalPack])
        {
            // Ideally, this would be a .Purchase() call, but the Net structure is broken,
            //  so this will have to do for the time being.
            Game.Instance().GetStoreKit().Purchase(GameChunk.eNormalPack, useVirtualCurrency);
            return;
        }
    }

    /// <summary>
    /// Shows the no-connection dialog instead of opening the link when Game reports no internet.
    /// </summary>
    protected void OpenURL(string URL)
    {
        if (Game.Instance().IsInternetAvailable())
        {
            Application.OpenURL(URL);
        }
        else
        {
            Game.Instance().BringUpNoConnectionDialog();
        }
    }
    
    public void PurchaseInfernoPack(bool useVirtualCurrency)
    {
        if (m_chunkAvailableForPurchase[(int)GameChunk.eInfernoPack])
        {
            // Ideally, this would be a .Purchase() call, but the Net structure is broken,
            //  so this will have to do for the time being.
            Game.Instance().GetStoreKit().Purchase(GameChunk.eInfernoPack, useVirtualCurrency);
        }
    }

    /// <summary>
    /// Does nothing for chunks marked unavailable. Otherwise it hands the chunk and payment choice
    /// to the StoreKit object.
    /// </summary>
    public void Purchase(GameChunk chunkToPurchase, bool useVirtualCurrency)
    {
        if (m_chunkAvailableForPurchase[(int)chunkToPurchase])
        {
            Game.Instance().GetStoreKit().Purchase(chunkToPurchase, useVirtualCurrency);
        }
    }

    // Returns true if a purchase is in progress; as Android does not have the 
    //  all master native store controller that iOS has, this is designed to prevent
    //  multiple purchase attempts from being made at once. If no purchase is in 
    //  progress, returns false.
    public bool IsPurchasing()
    {
        return Game.Instance().GetStoreKit().IsPurchasing();
    }

    public bool HasNormalPack()
    {
        return GetGameChunkPurchased((int)GameChunk.eNormalPack);
    }

    public bool HasInfernoPack()
    {
        return GetGameChunkPurchased((int)GameChunk.eInfernoPack);
    }

    /// <summary>
    /// Shadow finger ownership lives only in PlayerPrefs, not in the chunk arrays.
    /// </summary>
    public void SetShadowFingerPurchased(bool setIn)
    {
        int current = setIn ? 1 : 0;
        PlayerPrefs.SetInt("ShadowFingerBought", current);
        PlayerPrefs.Save();
    }

    public bool GetShadowFingerPurchased()
    {
        int purchased = PlayerPrefs.GetInt("ShadowFingerBought", 0);
        return (purchased == 0) ? false : true;
    }

    /// <summary>
    /// Not owned returns false, and owned with no recorded use returns true. Otherwise it waits an
    /// hour from the stored use: used at 10:00, it returns false at 10:30 and true at 11:01.
    /// </summary>
    public bool IsShadowFingerAvailable()
    {
        if (!GetShadowFingerPurchased())
        {
            return false;
        }

        if (!m_HaveCachedShadowFingerTime)
        {
            if (PlayerPrefs.GetInt("ShadowFingerTimeValid", 0) == 0)
            {
                // No shadowfinger purchase date was found in preferences.
                return true;
            }

            int year = PlayerPrefs.GetInt("ShadowFingerTimeYear");
            int month = PlayerPrefs.GetInt("ShadowFingerTimeMonth");
            int day = PlayerPrefs.GetInt("ShadowFingerTimeDay");
            int hour = PlayerPrefs.GetInt("ShadowFingerTimeHour");
            int minute = PlayerPrefs.GetInt("ShadowFingerTimeMinute");
            int second = PlayerPrefs.GetInt("ShadowFingerTimeSecond");
            m_HaveCachedShadowFingerTime = true;
            // Rebuilt from the six stored fields as a plain date and time, then compared against
            // DateTime.Now, the same clock SetShadowFingerTime recorded from.
            m_CachedShadowFingerTime = new System.DateTime(year, month, day, hour, minute, second);
        }

        // The comparison is strict, so exactly one hour after the stored time still returns false.
        if (m_CachedShadowFingerTime.Add(kShadowFingerUseTimer) < System.DateTime.Now)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Records the current time as the last use and updates the cache first, so
    /// IsShadowFingerAvailable sees it without rereading PlayerPrefs. The valid flag tells later
    /// loads that the six fields exist.
    /// </summary>
    public void SetShadowFingerTime()
    {
        m_HaveCachedShadowFingerTime = true;
        m_CachedShadowFingerTime = System.DateTime.Now;

        PlayerPrefs.SetInt("ShadowFingerTimeYear", m_CachedShadowFingerTime.Year);
        PlayerPrefs.SetInt("ShadowFingerTimeMonth", m_CachedShadowFingerTime.Month);
        PlayerPrefs.SetInt("ShadowFingerTimeDay", m_CachedShadowFingerTime.Day);
        PlayerPrefs.SetInt("ShadowFingerTimeHour", m_CachedShadowFingerTime.Hour);
        PlayerPrefs.SetInt("ShadowFingerTimeMinute", m_CachedShadowFingerTime.Minute);
        PlayerPrefs.SetInt("ShadowFingerTimeSecond", m_CachedShadowFingerTime.Second);
        PlayerPrefs.SetInt("ShadowFingerTimeValid", 1);
    }

    public void ReadChunksBought()
    {
    }

    /// <summary>
    /// Writes every flag, including the build overrides Init applied, under the same keys Init
    /// reads. It does not call PlayerPrefs.Save; ClearSaveData saves after calling it.
    /// </summary>
    public void WriteChunksBought()
    {
        int count = (int)GameChunk.eGameChunkCount;

        for (int i = 0; i < count; i++)
        {
			PlayerPrefs.SetInt("GameChunkBought" + i, m_chunksBought[i] ? 1 : 0);
        }
    }

    /// <summary>
    /// Only the eight chunks with cases get a localized name. The currency packs, the combined pack
    /// and the sentinels log and return an empty string.
    /// </summary>
    public static string GameChunkToTitle(GameChunk chunk)
    {
        switch (chunk)
        {
            case GameChunk.eNormalPack:
                return Language.Get("NormalPackName");
            case GameChunk.eInfernoPack:
                return Language.Get("InfernoPackName");
			case GameChunk.eOuterRimPack:
				return Language.Get("OuterRimPack");
            case GameChunk.eMagnetPack:
                return Language.Get("MagnetName");
            case GameChunk.eScrapMultiplier:
                return Language.Get("ScrapMultiplierName");
            case GameChunk.eForceFieldBreaker:
                return Language.Get("ForceFieldBreakerName");
            case GameChunk.eInvincibility:
                return Language.Get("InvincibilityName");
            case GameChunk.eConsummablesPack:
                return Language.Get("ConsummablesPackName");
            default:
                Debug.Log("Attempted to get the name of an invalid pack.");
                return string.Empty;
        }
    }

    public void BringUpConnectingToStoreDialog()
    {
        // After some work, it looks like this will never come into play for us.
        // At this juncture, it appears that we would act whenever we are told to by the 
        //  ObjC code, once the ObjC code has been receieved, and we are not waiting on other processes.
    }

    //This is an equivlent of the PurchaseBaseGameFlow function.
    public void PurchaseGoods( GameChunk tryingToPurchase, bool useVirtualCurrency)
    {
        // eNormalPack takes the dedicated method. Both branches end in the same availability check
        // and store call.
        if (tryingToPurchase == GameChunk.eNormalPack)
        {
            PurchaseNormalPack(useVirtualCurrency);
        }
        else
        {
            Purchase(tryingToPurchase, useVirtualCurrency);
        }
    }
}
