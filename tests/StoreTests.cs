/*
 * Tests the store reached from the galaxy map: its tabs and ways to close, buying packs and boosts
 * with space bucks, billing requests to SkyNet and IABAndroid, and Tapjoy answers sent as
 * messages. It also checks PurchaseManager's rules for consumables, build flags, Shadow Finger
 * timing and titles. xUnit makes a new instance for each test. The constructor snapshots gold, the
 * Shadow Finger prefs, each chunk's purchased flag, the four boost counts and the first cost.
 * Dispose closes any open store and then puts those back.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;
using Chunk = PurchaseManager.GameChunk;

/// <summary>
/// The store opened from the galaxy map's shop button, its purchases, StoreKit's answers and
/// PurchaseManager's rules. Each test puts back the prefs, packs and boosts it touched.
/// </summary>
[Collection("Game")]
public class StoreTests : System.IDisposable
{
	/// <summary>
	/// A null value marks a key that was absent, so Dispose deletes it instead of writing 0.
	/// </summary>
	readonly Dictionary<string, int?> m_prefs = new Dictionary<string, int?>();
	readonly bool[] m_bought = new bool[(int)Chunk.eGameChunkCount];
	readonly int[] m_items = new int[4];
	readonly int m_normalCost = PurchaseManager.VGCost[0];

	public StoreTests(GameFixture fixture)
	{
		List<string> keys = new List<string> { "gold", "ShadowFingerBought", "ShadowFingerTimeValid" };
		foreach (string part in new[] { "Year", "Month", "Day", "Hour", "Minute", "Second" }) keys.Add("ShadowFingerTime" + part);
		// Adds one GameChunkBought key per chunk index and records the flag PurchaseManager
		// reports now.
		for (int i = 0; i < m_bought.Length; i++) { keys.Add("GameChunkBought" + i); m_bought[i] = Pm.GetGameChunkPurchased(i); }
		foreach (string k in keys) m_prefs[k] = PlayerPrefs.HasKey(k) ? PlayerPrefs.GetInt(k) : (int?)null;
		for (int i = 0; i < 4; i++) m_items[i] = Count(i);
	}

	public void Dispose()
	{
		// Reloading TitleScreen for 3 s removes a store left open before the purchases are reset.
		if (Object.FindObjectOfType(typeof(StoreScreen)) != null) { Game.Instance().LoadLevel("TitleScreen"); Host.Run(3f); }
		// Consumables are skipped, since their purchased flag never stays set, as the rules test
		// shows.
		for (int i = 0; i < m_bought.Length; i++) if (!PurchaseManager.IsConsumable[i] && Pm.GetGameChunkPurchased(i) != m_bought[i]) Pm.SetGameChunkPurchased(i, m_bought[i]);
		// Only boosts gained in the test are removed; a lower count isn't topped up.
		for (int i = 0; i < 4; i++) if (Count(i) > m_items[i]) Game.Instance().GetInventoryManager().RemoveItem((InventoryItem.EItemType)i, Count(i) - m_items[i]);
		foreach (KeyValuePair<string, int?> kv in m_prefs) if (kv.Value == null) PlayerPrefs.DeleteKey(kv.Key); else PlayerPrefs.SetInt(kv.Key, kv.Value.Value);
		// VGCost is a static array shared by all tests, and index 0 is put back here.
		PurchaseManager.VGCost[0] = m_normalCost;
	}

	static PurchaseManager Pm { get { return Game.Instance().GetPurchasesManager(); } }
	static GenericDialogBox Dialog { get { return Game.Instance().GetUIScreenManager().m_genericDialogScreen; } }
	static int Gold { get { return PlayerPrefs.GetInt("gold", 0); } }
	static int Count(int item) { return Game.Instance().GetInventoryManager().GetItemCount((InventoryItem.EItemType)item); }
	static int Cost(Chunk c) { return PurchaseManager.VGCost[(int)c]; }
	/// <summary>
	/// Half a second after each tap lets screens and dialogs settle.
	/// </summary>
	static void Tap(string name) { Program.Run("tap " + name); Host.Run(0.5f); }

	static string Top()
	{
		// Reads the manager's private screen list by reflection; its last entry is the top screen.
		FieldInfo f = typeof(UIScreenManager).GetField("m_screens", BindingFlags.Instance | BindingFlags.NonPublic);
		List<UIScreen> screens = (List<UIScreen>)f.GetValue(Game.Instance().GetUIScreenManager());
		return screens[screens.Count - 1].name;
	}

	/// <summary>A player with this much gold on the galaxy map taps the shop button.</summary>
	static StoreScreen Open(int gold)
	{
		// Sets reachability and clears the map's saved star, level-select and special-offer keys
		// before reloading TitleScreen, so each test taps the shop from the same map state.
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		PlayerPrefs.SetInt("gold", gold);
		foreach (string k in new[] { "CurrentStarName", "levelSelect", GalaxySelection.m_showSpecialOfferKey }) PlayerPrefs.DeleteKey(k);
		Game.Instance().LoadLevel("TitleScreen");
		Host.Run(3f);
		Tap("ShopButton");
		return (StoreScreen)Object.FindObjectOfType(typeof(StoreScreen));
	}

	[Fact]
	public void StoreOpensOnLevelPacksSwitchesToBoostsAndClosesBackToTheMap()
	{
		// Inferno is marked bought beforehand, so its status reads Purchased while the other packs
		// read Buy; Dispose restores the flag.
		Pm.SetGameChunkPurchased((int)Chunk.eInfernoPack, true);
		StoreScreen store = Open(1234);
		Assert.Equal("StoreScreen(Clone)", Top());
		Assert.True(store.m_purchaseLevelPack.m_button.gameObject.active && !store.m_boostButtons[0].gameObject.active);
		Assert.Equal(Language.Get("BuyStatus"), store.m_levelPackPurchaseStatusText.Text);
		Assert.Equal(Language.Get("PurchasedStatus"), store.m_infernoPurchaseStatusText.Text);
		Assert.Equal(Language.Get("BuyStatus"), store.m_outerRimPurchaseStatusText.Text);
		Assert.Equal("5000", store.m_fullGameSpacebucksCost.Text);
		Assert.Equal("1234", store.m_spacebucksText.Text);

		Tap("BoostsTabButton");
		// The boosts tab shows the boost buttons and hides the ten pack, and each quantity shows
		// the count snapshotted in the constructor.
		Assert.True(store.m_boostButtons[3].gameObject.active && !store.m_purchaseTheTenPack.gameObject.active);
		SpriteText[] counts = { store.m_magnetQuantity, store.m_scrapMultiplierQuantity, store.m_forceFieldQuantity, store.m_invincibleQuantity };
		for (int i = 0; i < 4; i++) Assert.Equal("x" + m_items[i], counts[i].Text);
		// Tapping the same tab button again returns to the packs.
		Tap("BoostsTabButton");
		Assert.True(store.m_purchaseOuterRimPack.m_button.gameObject.active && !store.m_boostButtons[0].gameObject.active);

		Tap("StoreBackButton");
		Assert.True(store == null);
		Assert.Equal("GalaxySelection", Top());
		Host.Run(1f);
		Tap("ShopButton");
		store = (StoreScreen)Object.FindObjectOfType(typeof(StoreScreen));
		// Joystick button 3 closes the store just as the back button does.
		Program.Run("key JoystickButton3");
		Host.Run(0.1f);
		Assert.True(store == null);
		Assert.Equal("GalaxySelection", Top());
	}

	/// <summary>Taps the button, checks the "space bucks or market" question and answers it.</summary>
	static void Pay(string button, int answer)
	{
		Tap(button);
		Assert.Equal(Language.Get("UseSpaceBucksTitle"), Dialog.m_titleText.Text);
		Tap("DialogButton" + answer);
	}

	[Fact]
	public void SpaceBucksBuyPacksAndBoostsTooFewShowNotEnoughMarketOpensTheMall()
	{
		// Enough for two packs, the consumables pack and a magnet pack plus 100, which the later
		// invincibility purchase expects to be too little.
		int gold = Cost(Chunk.eInfernoPack) + Cost(Chunk.eOuterRimPack) + Cost(Chunk.eConsummablesPack) + Cost(Chunk.eMagnetPack) + 100;
		StoreScreen store = Open(gold);
		GalaxySelection map = (GalaxySelection)Object.FindObjectOfType(typeof(GalaxySelection));
		Pay("InfernoPackButton", 1);
		Pay("OuterRimPackButton", 1);
		gold -= Cost(Chunk.eInfernoPack) + Cost(Chunk.eOuterRimPack);
		Assert.Equal(gold, Gold);
		Assert.True(Pm.HasInfernoPack() && Pm.GetGameChunkPurchased((int)Chunk.eOuterRimPack));
		// The bitwise AND is 1 only when both chunk 1 and chunk 7 are stored as 1.
		Assert.Equal(1, PlayerPrefs.GetInt("GameChunkBought1") & PlayerPrefs.GetInt("GameChunkBought7"));
		Assert.Equal(Language.Get("PurchasedStatus"), store.m_infernoPurchaseStatusText.Text);
		Assert.Equal(Language.Get("PurchasedStatus"), store.m_outerRimPurchaseStatusText.Text);

		Pay("TenPackButton", 1);
		Tap("BoostsTabButton");
		Pay("MagnetButton", 1);
		gold -= Cost(Chunk.eConsummablesPack) + Cost(Chunk.eMagnetPack);
		Assert.Equal(gold, Gold);
		// Gains per boost: magnet 3 from the ten pack plus 6 from the magnet pack, then 2 scrap
		// multipliers, 4 force fields and 1 invincibility.
		Assert.Equal(new[] { 3 + 6, 2, 4, 1 }, new[] { Count(0) - m_items[0], Count(1) - m_items[1], Count(2) - m_items[2], Count(3) - m_items[3] });
		Assert.Equal("x" + Count(0), store.m_magnetQuantity.Text);
		Assert.Equal("" + gold, store.m_spacebucksText.Text);
		Assert.Equal("" + gold, map.m_spaceBucksText.Text);

		Pay("InvincibilityButton", 1);
		Assert.Equal("太空币不足", Dialog.m_bodyText.Text);
		// Closing the not-enough dialog leaves gold unchanged and invincibility at the ten pack's
		// +1.
		Tap("DialogButton0");
		Assert.Equal(gold, Gold);
		Assert.Equal(m_items[3] + 1, Count(3));

		int malls = SkyNet.MallShownCount;
		// Answer 0 chooses the market: the mall count rises by one, nothing is charged and the
		// store stays on top.
		Pay("ScrapMultiplierButton", 0);
		Assert.Equal(malls + 1, SkyNet.MallShownCount);
		Assert.Equal(gold, Gold);
		Assert.Equal("StoreScreen(Clone)", Top());
	}

	[Fact]
	public void LevelPackAndSpaceBucksGoToBillingUnpaid()
	{
		StoreScreen store = Open(0);
		Tap("LevelPackButton");
		Assert.Equal("normal_pack", SkyNet.LastPurchaseRequested);
		// m_version is a private static read by reflection; its DreamSky flag is turned off only
		// inside the try and set back in finally, because the shared game keeps it.
		GameVersion version = (GameVersion)typeof(Game).GetField("m_version", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
		version.m_isDreamSkyBuild = false;
		try
		{
			Tap("BuySpaceBucksButton");
			Tap("DialogButton2");
			// With the flag off, the third answer requests spacebucks3 from IABAndroid; with it
			// on, the second answer below requests spacebucks2 from SkyNet.
			Assert.Equal("spacebucks3", IABAndroid.LastPurchaseRequested);
		}
		finally
		{
			version.m_isDreamSkyBuild = true;
		}
		Tap("BuySpaceBucksButton");
		Tap("DialogButton1");
		Assert.Equal("spacebucks2", SkyNet.LastPurchaseRequested);
		// Two seconds with no billing answer grant nothing, so the pack stays unbought and gold
		// stays 0.
		Host.Run(2f);
		Assert.False(Pm.HasNormalPack());
		Assert.Equal(Language.Get("BuyStatus"), store.m_levelPackPurchaseStatusText.Text);
		Assert.Equal(0, Gold);
	}

	[Fact]
	public void TapjoyAnswersGrantTheReportedProductFailuresEndAndTheCombinedPackMarksBoth()
	{
		StoreScreen store = Open(0);
		GameObject tapjoy = GameObject.Find("TJVirtualGoodsStoreManager");
		Tap("BuySpaceBucksButton");
		Tap("DialogButton0");
		Assert.True(Pm.IsPurchasing());
		// Tapjoy answers go by name to its manager object; a success grants the product it names,
		// here 20000 gold from 0, and ends the purchase state.
		tapjoy.SendMessage("purchaseSucceeded", "spacebucks3");
		Host.Run(0.5f);
		Assert.Equal(20000, Gold);
		Assert.False(Pm.IsPurchasing());

		Tap("BuySpaceBucksButton");
		Tap("DialogButton0");
		// A failure grants nothing but still ends the purchase state.
		tapjoy.SendMessage("purchaseFailed", "spacebucks");
		Host.Run(0.5f);
		Assert.Equal(20000, Gold);
		Assert.False(Pm.IsPurchasing());

		// Sent with no purchase pending, the combined product still marks both the normal and the
		// inferno pack.
		tapjoy.SendMessage("purchaseSucceeded", "fullgameplusinferno");
		Host.Run(0.5f);
		Assert.True(Pm.HasNormalPack() && Pm.HasInfernoPack());
		Assert.Equal(1, PlayerPrefs.GetInt("GameChunkBought0") & PlayerPrefs.GetInt("GameChunkBought1"));
		Assert.Equal(Language.Get("PurchasedStatus"), store.m_levelPackPurchaseStatusText.Text);
		Assert.Equal(Language.Get("PurchasedStatus"), store.m_infernoPurchaseStatusText.Text);
	}

	static void ShadowFingerTime(System.DateTime t)
	{
		// Stores a time as six int prefs, which a new PurchaseManager reads back.
		int[] parts = { t.Year, t.Month, t.Day, t.Hour, t.Minute, t.Second };
		string[] names = { "Year", "Month", "Day", "Hour", "Minute", "Second" };
		for (int i = 0; i < 6; i++) PlayerPrefs.SetInt("ShadowFingerTime" + names[i], parts[i]);
	}

	[Fact]
	public void PurchaseRulesConsumablesBuildsShadowFingerAndTitles()
	{
		// Clears every purchased flag so the Init calls below start from nothing saved.
		for (int i = 0; i < m_bought.Length; i++) PlayerPrefs.DeleteKey("GameChunkBought" + i);
		PurchaseManager pm = new PurchaseManager();
		pm.Init(true, false, true);
		for (int i = 0; i < m_bought.Length; i++)
		{
			if (!PurchaseManager.IsConsumable[i]) continue;
			pm.SetGameChunkPurchased(i, true);
			// Setting a consumable as purchased neither reads back true nor writes its pref.
			Assert.False(pm.GetGameChunkPurchased(i) || PlayerPrefs.HasKey("GameChunkBought" + i));
		}
		Assert.True(!pm.HasNormalPack() && pm.GetIsChunkAvailableForPurchase(Chunk.eNormalPack));

		// With these Init flags the normal pack counts as owned and not for sale, so PurchaseGoods
		// below sends no request.
		pm.Init(false, false, true);
		Assert.True(pm.HasNormalPack() && !pm.GetIsChunkAvailableForPurchase(Chunk.eNormalPack) && !pm.HasInfernoPack());
		SkyNet.LastPurchaseRequested = null;
		pm.PurchaseGoods(Chunk.eNormalPack, false);
		Assert.Null(SkyNet.LastPurchaseRequested);
		// These flags own inferno and outer rim but not the normal pack.
		pm.Init(true, true, true);
		Assert.True(!pm.HasNormalPack() && pm.HasInfernoPack() && pm.GetGameChunkPurchased((int)Chunk.eOuterRimPack));

		PlayerPrefs.DeleteKey("ShadowFingerTimeValid");
		pm.SetShadowFingerPurchased(false);
		Assert.False(pm.IsShadowFingerAvailable());
		pm.SetShadowFingerPurchased(true);
		Assert.True(pm.IsShadowFingerAvailable());
		pm.SetShadowFingerTime();
		Assert.False(pm.IsShadowFingerAvailable());
		// Fifty-nine minutes ago still blocks and sixty-one allows, so the wait ends between those
		// two marks.
		ShadowFingerTime(System.DateTime.Now.AddMinutes(-59));
		Assert.False(new PurchaseManager().IsShadowFingerAvailable());
		ShadowFingerTime(System.DateTime.Now.AddMinutes(-61));
		Assert.True(new PurchaseManager().IsShadowFingerAvailable());

		// Chunk indices 0 to 7 map in this order to title keys; each title is the looked-up text,
		// not the key itself.
		string[] keys = { "NormalPackName", "InfernoPackName", "MagnetName", "ScrapMultiplierName", "ForceFieldBreakerName", "InvincibilityName", "ConsummablesPackName", "OuterRimPack" };
		for (int i = 0; i < keys.Length; i++)
		{
			string title = PurchaseManager.GameChunkToTitle((Chunk)i);
			Assert.Equal(Language.Get(keys[i]), title);
			Assert.NotEqual(keys[i], title);
		}
		// The space bucks pack has an empty title.
		Assert.Equal("", PurchaseManager.GameChunkToTitle(Chunk.eSpaceBucksPack));
	}
}
