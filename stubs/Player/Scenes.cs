// Stand-in for the scene and prefab files of the Unity project: builds in code, as assets, what the
// editor would have authored (objects, field values, button wiring) and registers them with the host.
using System.Collections.Generic;
using UnityEngine;

public static class Scenes
{
	/// <summary>The levels of the map: galaxy, star, level names and whether a star needs scrap.</summary>
	public static readonly string[] Levels = { "Level_1_1", "Level_1_2", "Level_1_3", "Level_2_1", "Level_2_2", "Level_3_1", "Level_3_2", "Level_Hell_1", "Level_Hell_2" };

	/// <summary>
	/// Registers Framework/Game, Framework/SaveToWeb, Framework/StoreScreen, the level TitleScreen
	/// and a stand-in level for each of the map's levels.
	/// </summary>
	public static void RegisterAll()
	{
		Host.Authoring = true;
		Host.RegisterPrefab("Framework/Game", BuildGame());
		Host.RegisterPrefab("Framework/SaveToWeb", Obj("SaveToWeb", null).AddComponent<SaveToWeb>().gameObject);
		Host.RegisterPrefab("Framework/StoreScreen", BuildStore());
		Host.RegisterLevel("TitleScreen", BuildTitleScreen());
		foreach (string level in Levels)
		{
			Host.RegisterLevel(level, BuildLevel(level));
		}
		Host.Authoring = false;
	}

	#region authoring helpers
	public static GameObject Obj(string name, Transform parent, float x = 0f, float y = 0f)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, 0f);
		return go;
	}

	public static SpriteText Text(string name, Transform parent)
	{
		return Obj(name, parent).AddComponent<SpriteText>();
	}

	public static SimpleSprite Sprite(string name, Transform parent, float width = 100f)
	{
		SimpleSprite sprite = Obj(name, parent).AddComponent<SimpleSprite>();
		sprite.width = width;
		sprite.height = 20f;
		return sprite;
	}

	/// <summary>A button wired as the inspector would: its TAP calls method on target.</summary>
	public static UIButton Button(string name, Transform parent, MonoBehaviour target, string method, float x = 0f, float y = 0f)
	{
		UIButton button = Obj(name, parent, x, y).AddComponent<UIButton>();
		button.width = 100f;
		button.height = 40f;
		button.scriptWithMethodToInvoke = target;
		button.methodToInvoke = method;
		return button;
	}

	public static CaptionButton Caption(string name, Transform parent, MonoBehaviour target, string method)
	{
		CaptionButton caption = new CaptionButton();
		caption.m_button = Button(name, parent, target, method);
		caption.m_caption = Text(name + "Caption", caption.m_button.transform);
		return caption;
	}

	public static UIMeter Meter(string name, Transform parent)
	{
		UIMeter meter = new UIMeter();
		meter.m_bracketSprite = Sprite(name + "Bracket", parent);
		meter.m_meterSprite = Sprite(name, parent);
		return meter;
	}
	#endregion

	static Game.LevelInfo Info(string level, int number)
	{
		Game.LevelInfo info = new Game.LevelInfo();
		info.m_levelName = level;
		info.m_numCollectablesInLevel = 10 + number;
		info.m_valueOfCollectablesInLevel = 20 + number;
		info.m_parTimeInSeconds = 60f;
		info.m_fancyNameOfGame = level;
		info.m_numericalLevelName = number.ToString();
		info.m_youtubeURL = string.Empty;
		info.m_LocLookup = level;
		return info;
	}

	static GameObject BuildGame()
	{
		GameObject root = Obj("Game", null);
		Game game = root.AddComponent<Game>();
		List<Game.LevelInfo> infos = new List<Game.LevelInfo>();
		for (int i = 0; i < Levels.Length; i++)
		{
			infos.Add(Info(Levels[i], i + 1));
		}
		game.m_levelInfos = infos.ToArray();

		GameObject player = Obj("Player", null);
		player.AddComponent<HermesController>();
		root.GetComponent<PlayerSpawnManager>().m_playerPrefab = player;

		UIScreenManager ui = root.GetComponent<UIScreenManager>();
		ui.m_guiCamera = Obj("GUICamera", root.transform).AddComponent<Camera>();
		ui.m_uiAudioSource = root.AddComponent<AudioSource>();
		Obj("TJVirtualGoodsStoreManager", root.transform).AddComponent<TJVirtualGoodsStoreManager>();

		LoadingScreen loading = Obj("LoadingScreen", root.transform).AddComponent<LoadingScreen>();
		loading.m_text = Text("LoadingText", loading.transform);
		loading.m_text.Text = "Loading...";

		GenericDialogBox dlg = Obj("GenericDialog", root.transform).AddComponent<GenericDialogBox>();
		dlg.m_titleText = Text("DialogTitle", dlg.transform);
		dlg.m_bodyText = Text("DialogBody", dlg.transform);
		dlg.m_background = Sprite("DialogBackground", dlg.transform);
		for (int i = 0; i < dlg.m_buttons.Length; i++)
		{
			dlg.m_buttons[i] = Caption("DialogButton" + i, dlg.transform, dlg, "OnButton" + i + "Pressed");
		}
		dlg.m_cancelButton = Button("DialogCancelButton", dlg.transform, dlg, "OnCancelPressed");
		ui.m_genericDialogScreen = dlg;

		PauseScreen pause = Obj("PauseScreen", root.transform).AddComponent<PauseScreen>();
		pause.m_title = Text("PauseTitle", pause.transform);
		pause.m_title.Text = "Paused";
		pause.m_resumeButton = Button("PauseResumeButton", pause.transform, pause, "OnResumePressed");
		ui.m_pauseScreen = pause;

		LanguageSelectScreen lang = Obj("LanguageSelectScreen", root.transform).AddComponent<LanguageSelectScreen>();
		lang.m_fadeSprite = Sprite("LanguageFade", lang.transform, 960f);
		lang.m_dialogBox = Sprite("LanguageDialog", lang.transform, 400f);
		lang.m_title = Text("LanguageTitle", lang.transform);
		lang.m_title.Text = "Language";
		lang.m_Buttons = Obj("LanguageButtons", lang.transform);
		lang.m_flagButtons = Obj("LanguageFlags", lang.m_Buttons.transform);
		foreach (string code in new string[] { "EN", "ZHCN", "DE", "ES", "FR", "HK", "IT", "JA", "KO", "ZHTW" })
		{
			Button(code + "Button", lang.m_flagButtons.transform, lang, code + "ButtonPressed");
		}
		Button("OKButton", lang.m_Buttons.transform, lang, "OKButtonPressed");

		GameScreen gameScreen = Obj("GameScreen", root.transform).AddComponent<GameScreen>();
		gameScreen.m_dpad.m_leftButton = Button("DPadLeft", gameScreen.transform, null, null);
		gameScreen.m_dpad.m_rightButton = Button("DPadRight", gameScreen.transform, null, null);
		gameScreen.m_dpad.m_jumpButton = Button("DPadJump", gameScreen.transform, null, null);
		gameScreen.m_dpad.m_inertiaButton = Button("DPadInertia", gameScreen.transform, null, null);
		ui.m_gameScreen = gameScreen;
		return root;
	}

	/// <summary>
	/// A stand-in for a level of the map, whose content is not in the repository: a main camera, and
	/// a LevelAttributes that wants a player at its spawn point.
	/// </summary>
	static GameObject BuildLevel(string name)
	{
		GameObject root = Obj(name, null);
		GameObject cam = Obj("Main Camera", root.transform);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		SpawnPoint point = Obj("SpawnPoint", root.transform, 3f, 2f).AddComponent<SpawnPoint>();
		point.m_spawnPointName = "Start";
		LevelAttributes attributes = Obj("LevelAttributes", root.transform).AddComponent<LevelAttributes>();
		attributes.m_spawnPlayer = true;
		attributes.m_defaultSpawnPoint = point.transform;
		return root;
	}

	static GameObject BuildStore()
	{
		StoreScreen store = Obj("StoreScreen", null).AddComponent<StoreScreen>();
		Transform t = store.transform;
		store.m_purchaseLevelPack = Caption("LevelPackButton", t, store, "OnLevelPurchaseHit");
		store.m_levelPackPurchaseStatusText = Text("LevelPackStatus", store.m_purchaseLevelPack.m_button.transform);
		store.m_fullGameSpacebucksCost = Text("FullGameSpaceBucksCost", store.m_purchaseLevelPack.m_button.transform);
		store.m_normalPackSpacebucksIcon = Sprite("NormalPackSpaceBucksIcon", store.m_purchaseLevelPack.m_button.transform);
		store.m_purchaseInfernoPack = Caption("InfernoPackButton", t, store, "OnInfernoPurchaseHit");
		store.m_infernoPurchaseStatusText = Text("InfernoPackStatus", store.m_purchaseInfernoPack.m_button.transform);
		store.m_purchaseOuterRimPack = Caption("OuterRimPackButton", t, store, "OnOuterRimPurchaseHit");
		store.m_outerRimPurchaseStatusText = Text("OuterRimPackStatus", store.m_purchaseOuterRimPack.m_button.transform);
		store.m_purchaseTheTenPack = Button("TenPackButton", t, store, "OnTenPackPurchaseHit");
		store.m_tabState = Text("StoreTabState", t);
		store.m_backButton = Caption("StoreBackButton", t, store, "OnReturnFromStoreHit");
		store.m_boostButtons = new UIButton[]
		{
			Button("InvincibilityButton", t, store, "OnInvincibilityPurchaseHit"),
			Button("MagnetButton", t, store, "OnMagnetPurchaseHit"),
			Button("ForceFieldBreakerButton", t, store, "OnForceFieldBreakerPurchaseHit"),
			Button("ScrapMultiplierButton", t, store, "OnScrapMultiplierPurchaseHit"),
		};
		store.m_invincibleQuantity = Text("InvincibilityQuantity", store.m_boostButtons[0].transform);
		store.m_magnetQuantity = Text("MagnetQuantity", store.m_boostButtons[1].transform);
		store.m_forceFieldQuantity = Text("ForceFieldBreakerQuantity", store.m_boostButtons[2].transform);
		store.m_scrapMultiplierQuantity = Text("ScrapMultiplierQuantity", store.m_boostButtons[3].transform);
		store.m_spacebucksText = Text("StoreSpaceBucksText", t);
		Button("BoostsTabButton", t, store, "OnBoostsHit");
		Button("BuySpaceBucksButton", t, store, "OnBuySpaceBucksHit");
		return store.gameObject;
	}

	static Galaxy BuildGalaxy(Transform parent, string name, float y, int junk, bool flaming, PurchaseManager.GameChunk chunk)
	{
		Galaxy galaxy = Obj(name, parent, 0f, y).AddComponent<Galaxy>();
		galaxy.m_numJunkToUnlock = junk;
		galaxy.m_requiresFlamingJunkToUnlock = flaming;
		galaxy.m_requiredChunk = chunk;
		galaxy.m_cameraAnchor = Obj(name + "CameraAnchor", galaxy.transform).transform;
		galaxy.m_cameraAnchor.localPosition = new Vector3(0f, 0f, -10f);
		galaxy.m_shipAnchor = Obj(name + "ShipAnchor", galaxy.transform, 0f, -3f).transform;
		return galaxy;
	}

	static Star BuildStar(Galaxy galaxy, GalaxySelection selection, string name, string starName, int world, int junk, bool flaming, params string[] levels)
	{
		Star star = Obj(name, galaxy.transform, world * 2f, 1f).AddComponent<Star>();
		star.m_starName = starName;
		star.m_worldNumber = world;
		star.m_numJunkToUnlock = junk;
		star.m_requiresFlamingJunkToUnlock = flaming;
		star.m_galaxySelection = selection;
		star.m_levelData = new Star.LevelData[levels.Length];
		for (int i = 0; i < levels.Length; i++)
		{
			star.m_levelData[i] = new Star.LevelData();
			star.m_levelData[i].m_levelToLoad = levels[i];
		}
		star.m_starButton = new StarSelectButton();
		star.m_starButton.m_button = Button(name + "Button", star.transform, star, "OnStarButtonHit");
		star.m_starButton.m_nameText = Text(name + "Name", star.m_starButton.m_button.transform);
		star.m_starButton.m_meter = Meter(name + "Meter", star.m_starButton.m_button.transform);
		List<Star> stars = new List<Star>(galaxy.m_stars ?? new Star[0]);
		stars.Add(star);
		galaxy.m_stars = stars.ToArray();
		return star;
	}

	static GalaxySelectButton GalaxyButton(string name, GalaxySelection selection, string method)
	{
		GalaxySelectButton button = new GalaxySelectButton();
		button.m_parentObj = Button(name, selection.transform, selection, method);
		button.m_nameText = Text(name + "Name", button.m_parentObj.transform);
		button.m_meter = Meter(name + "Meter", button.m_parentObj.transform);
		return button;
	}

	/// <summary>
	/// The galaxy map: a free home galaxy, one north of it that needs normal scrap, and one north of
	/// that whose inferno pack must be bought and that needs inferno scrap.
	/// </summary>
	static GameObject BuildTitleScreen()
	{
		GameObject root = Obj("TitleScreen", null);
		GameObject cam = Obj("Main Camera", root.transform);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<LevelSelectCamera>();
		Obj("LevelAttributes", root.transform).AddComponent<LevelAttributes>();

		GalaxySelection sel = Obj("GalaxySelection", root.transform).AddComponent<GalaxySelection>();
		Transform t = sel.transform;
		sel.m_timeBetweenGalaxies = 2f;
		sel.m_nextGalaxyButton = GalaxyButton("NorthGalaxyButton", sel, "NorthButtonUnlockedHit");
		sel.m_prevGalaxyButton = GalaxyButton("SouthGalaxyButton", sel, "SouthButtonUnlockedHit");
		sel.m_scrapTotals = new GalaxySelectScrapTotals();
		sel.m_scrapTotals.m_normalText = Text("NormalScrapTotal", t);
		sel.m_scrapTotals.m_infernoText = Text("InfernoScrapTotal", t);
		sel.m_pauseButton = Button("PauseButton", t, sel, "OnPauseButtonHit");
		sel.m_crystalButton = Button("CrystalButton", t, sel, "OnCrystalButtonHit");
		sel.m_pauseCrystalPanelPlacement = Obj("PauseCrystalPanel", t).AddComponent<EZScreenPlacement>();
		sel.m_shopButton = Button("ShopButton", t, sel, "OnShopButtonHit", 400f, -250f);
		sel.m_shopOffscreenPos = Obj("ShopOffscreen", t, 400f, -400f).transform;
		sel.m_spaceBucksReadout = Button("SpaceBucksReadout", t, sel, "OnSpacebucksButtonHit", 400f, 280f);
		sel.m_spaceBucksOffscreenPos = Obj("SpaceBucksOffscreen", t, 400f, 400f).transform;
		sel.m_spaceBucksText = Text("SpaceBucksText", sel.m_spaceBucksReadout.transform);
		sel.m_travelingSpaceship = Obj("Spaceship", root.transform).AddComponent<Spaceship>();

		LevelSelectScreen levelSelect = Obj("LevelSelectScreen", root.transform).AddComponent<LevelSelectScreen>();
		levelSelect.m_starNameText = Text("LevelSelectStarName", levelSelect.transform);
		levelSelect.m_backButton = Button("LevelSelectBackButton", levelSelect.transform, levelSelect, "OnBackPressed");
		for (int i = 0; i < levelSelect.m_levelButtons.Length; i++)
		{
			levelSelect.m_levelButtons[i] = Caption("LevelSelectLevel" + i + "Button", levelSelect.transform, levelSelect, "OnLevel" + i + "Pressed");
		}
		levelSelect.m_bonusButton = Caption("LevelSelectBonusButton", levelSelect.transform, levelSelect, "OnBonusPressed");
		levelSelect.m_bonusButton.m_caption.Text = "Bonus";
		levelSelect.m_galaxySelection = sel;
		sel.m_levelSelectScreen = levelSelect;

		Galaxy home = BuildGalaxy(root.transform, "HomeGalaxy", 0f, 0, false, PurchaseManager.GameChunk.eInvalidChunk);
		Galaxy scrap = BuildGalaxy(root.transform, "ScrapGalaxy", 100f, 30, false, PurchaseManager.GameChunk.eInvalidChunk);
		Galaxy inferno = BuildGalaxy(root.transform, "InfernoGalaxy", 200f, 10, true, PurchaseManager.GameChunk.eInfernoPack);
		home.m_galaxyToNorth = scrap;
		scrap.m_galaxyToSouth = home;
		scrap.m_galaxyToNorth = inferno;
		inferno.m_galaxyToSouth = scrap;
		sel.m_defaultGalaxy = home;

		BuildStar(home, sel, "HomeStar1", "Cradle", 1, 0, false, Levels[0], Levels[1]).m_bonusLevelName = Levels[2];
		BuildStar(home, sel, "HomeStar2", "Beacon", 2, 15, false, Levels[3], Levels[4]);
		BuildStar(scrap, sel, "ScrapStar1", "Junkyard", 3, 30, false, Levels[5]);
		BuildStar(scrap, sel, "ScrapStar2", "Foundry", 4, 50, false, Levels[6]);
		BuildStar(inferno, sel, "InfernoStar1", "Ember", 5, 10, true, Levels[7]);
		BuildStar(inferno, sel, "InfernoStar2", "Blaze", 6, 20, true, Levels[8]);
		return root;
	}
}
