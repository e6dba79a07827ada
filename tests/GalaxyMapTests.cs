/*
 * Drives the galaxy map on the TitleScreen the way a player would, through Program.Run tap, key
 * and wait commands and Host frames, and checks what the scene shows: texts, hidden sprites,
 * positions, the top UI screen and SkyNet counters. Load writes the scrap totals and saved galaxy
 * and star to PlayerPrefs and reloads TitleScreen, so each test starts from a known map. Top reads
 * UIScreenManager's private screen list by reflection. Dispose restores gold, reachability and the
 * special-offer key and reloads a default map, since all tests in the Game collection share one
 * game.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The galaxy map (GalaxySelection) run from the Player's TitleScreen: frames, taps and keys.
/// </summary>
[Collection("Game")]
public class GalaxyMapTests : IDisposable
{
	/// <summary>
	/// Read when xUnit builds the class for a test, so Dispose can put back the gold that test may
	/// change.
	/// </summary>
	readonly int m_gold = PlayerPrefs.GetInt("gold");

	public GalaxyMapTests(GameFixture fixture) { }

	public void Dispose()
	{
		PlayerPrefs.SetInt("gold", m_gold);
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		PlayerPrefs.DeleteKey(GalaxySelection.m_showSpecialOfferKey);
		Load(0, 0, null);
	}

	static void Set(string key, string value)
	{
		// A null value deletes the key, so the game finds no saved galaxy or star at all.
		if (value == null) PlayerPrefs.DeleteKey(key); else PlayerPrefs.SetString(key, value);
	}

	/// <summary>Scrap totals and saved map place, then a restart: TitleScreen loaded and run for the given time.</summary>
	static void Load(int normal, int inferno, string galaxy, string star = null, float seconds = 3f)
	{
		PlayerPrefs.SetInt("TotalValueOfCollectablesSecured", normal);
		PlayerPrefs.SetInt("TotalValueOfFlamingCollectablesSecured", inferno);
		Set("CurrentGalaxyName", galaxy);
		Set("CurrentStarName", star);
		PlayerPrefs.DeleteKey("levelSelect");
		Game.Instance().LoadLevel("TitleScreen");
		// Three seconds by default lets the appear animations finish; tests that pass two frame
		// times stop early to see them in motion.
		Host.Run(seconds);
	}

	static string Top()
	{
		FieldInfo f = typeof(UIScreenManager).GetField("m_screens", BindingFlags.Instance | BindingFlags.NonPublic);
		List<UIScreen> screens = (List<UIScreen>)f.GetValue(Game.Instance().GetUIScreenManager());
		// The last entry in the list is the screen on top.
		return screens[screens.Count - 1].name;
	}

	/// <summary>
	/// GameObject.Find returns only active objects, so these helpers throw on a name that is
	/// missing or inactive; Shown reads the sprite's own hidden flag instead.
	/// </summary>
	static string Text(string name) { return GameObject.Find(name).GetComponent<SpriteText>().Text; }
	static bool Shown(string name) { return !GameObject.Find(name).GetComponent<SpriteRoot>().IsHidden(); }
	static Vector3 Pos(string name) { return GameObject.Find(name).transform.position; }
	static void Tap(string name) { Program.Run("tap " + name); }
	static void Key(string name) { Program.Run("key " + name); }
	static void Wait(float seconds) { Program.Run("wait " + seconds); }
	/// <summary>
	/// Waits two seconds after each tap for the flight to the star and the flight back.
	/// </summary>
	static void Visit(string star) { Tap(star + "Button"); Wait(2f); Tap("LevelSelectBackButton"); Wait(2f); }

	[Fact]
	public void AppearingShowsTotalsNeighboursStarsInTurnAndSlidesInTheShop()
	{
		PlayerPrefs.SetInt("gold", 1234);
		Load(31, 7, "ScrapGalaxy", seconds: 2 * Host.FrameTime);
		// One frame after two: the first star button has appeared but the second has not yet.
		Host.RunFrame(Host.FrameTime);
		Assert.True(Shown("ScrapStar1Button") && !Shown("ScrapStar2Button"));
		float shopY = Pos("ShopButton").y, bucksY = Pos("SpaceBucksReadout").y;
		// The shop sits below its final y of -250 and the readout above its final 280, so both are
		// still sliding in.
		Assert.True(shopY > -400f && shopY < -250f && bucksY > 280f && bucksY < 400f);

		// After one more second every star is shown and both have reached their final positions.
		Wait(1f);
		Assert.True(Shown("ScrapStar2Button"));
		Assert.Equal(new Vector3(400f, -250f, 0f), Pos("ShopButton"));
		Assert.Equal(new Vector3(400f, 280f, 0f), Pos("SpaceBucksReadout"));
		Assert.Equal("31", Text("NormalScrapTotal"));
		Assert.Equal("7", Text("InfernoScrapTotal"));
		Assert.Equal("1234", Text("SpaceBucksText"));
		Assert.Equal("Inferno Expanse", Text("NorthGalaxyButtonName"));
		Assert.Equal("Home Galaxy", Text("SouthGalaxyButtonName"));
		Assert.Equal(70f, GameObject.Find("NorthGalaxyButtonMeter").GetComponent<SimpleSprite>().width, 3);
		Assert.Equal(100f, GameObject.Find("SouthGalaxyButtonMeter").GetComponent<SimpleSprite>().width, 3);
		Assert.Equal("3. Junkyard", Text("ScrapStar1Name"));
	}

	[Fact]
	public void TravelNeedsEnoughScrapOfTheGalaxysKindAndGoesBothWays()
	{
		// One normal and 50 inferno scrap: the dialog counts only the 1 normal piece against the
		// 30 needed, so the other kind does not help.
		Load(1, 50, null);
		Tap("NorthGalaxyButton");
		Assert.Equal("Need More Scrap", Text("DialogTitle"));
		Assert.Equal("Collect 30 pieces of scrap to unlock this galaxy. You have 1 piece.", Text("DialogBody"));
		Assert.False(Shown("DialogButton1"));
		Tap("DialogButton0");
		Assert.Equal("GalaxySelection", Top());

		// Exactly 30 is enough, so the required amount is a minimum that may be met, not exceeded.
		PlayerPrefs.SetInt("TotalValueOfCollectablesSecured", 30);
		Tap("NorthGalaxyButton");
		// The home stars hide as soon as travel starts; after three seconds the camera sits at the
		// target anchor and the ship is within 0.5 of its anchor.
		Assert.False(Shown("HomeStar1Button"));
		Wait(3f);
		Assert.Equal(Pos("ScrapGalaxyCameraAnchor"), Camera.main.transform.position);
		Assert.True(Vector3.Distance(Pos("Spaceship"), Pos("ScrapGalaxyShipAnchor")) < 0.5f);
		// The new galaxy is saved and its south neighbour is now the home galaxy, so the trip back
		// uses SouthGalaxyButton.
		Assert.Equal("ScrapGalaxy", PlayerPrefs.GetString("CurrentGalaxyName"));
		Assert.Equal("Home Galaxy", Text("SouthGalaxyButtonName"));
		Assert.True(Shown("ScrapStar1Button"));

		Tap("SouthGalaxyButton");
		Wait(3f);
		Assert.Equal(Pos("HomeGalaxyCameraAnchor"), Camera.main.transform.position);
		Assert.Equal("HomeGalaxy", PlayerPrefs.GetString("CurrentGalaxyName"));
		Assert.True(Shown("HomeStar1Button"));
	}

	[Fact]
	public void UnboughtGalaxyOffersTheMallOrNoConnectionAndTheTrailerButNoCheat()
	{
		// Fifty inferno scrap is held, so this dialog is not the scrap dialog of the previous
		// test.
		Load(30, 50, "ScrapGalaxy");
		int malls = SkyNet.MallShownCount;
		Tap("NorthGalaxyButton");
		// The locked galaxy offers the store and the trailer only; a third button stays hidden.
		Assert.Equal("Galaxy Locked", Text("DialogTitle"));
		Assert.Equal("Go to Store", Text("DialogButton0Caption"));
		Assert.Equal("Watch Trailer", Text("DialogButton1Caption"));
		Assert.False(Shown("DialogButton2"));
		Tap("DialogButton0");
		Assert.Equal(malls + 1, SkyNet.MallShownCount);
		Assert.Equal("GalaxySelection", Top());

		// Cleared first so the assertion shows this tap opened the trailer link.
		Application.lastOpenedURL = null;
		Tap("NorthGalaxyButton");
		Tap("DialogButton1");
		Assert.StartsWith("http://www.youtube.com/", Application.lastOpenedURL);

		// Offline, the store choice shows No Connection instead, so the store count stays at one
		// more than before.
		Application.internetReachability = NetworkReachability.NotReachable;
		Tap("NorthGalaxyButton");
		Tap("DialogButton0");
		Assert.Equal("No Connection", Text("DialogTitle"));
		Assert.Equal(malls + 1, SkyNet.MallShownCount);
		Tap("DialogButton0");
		Assert.Equal("GalaxySelection", Top());
		// Dismissing leaves the player in the scrap galaxy.
		Assert.Equal("ScrapGalaxy", PlayerPrefs.GetString("CurrentGalaxyName"));
	}

	[Fact]
	public void UnlockedStarFliesTheShipThereAndBackLockedStarDoesNothing()
	{
		Load(10, 0, null);
		// With these totals the second home star stays locked: after two seconds the map is still
		// on top and its button still shown.
		Tap("HomeStar2Button");
		Wait(2f);
		Assert.Equal("GalaxySelection", Top());
		Assert.True(Shown("HomeStar2Button"));

		Tap("HomeStar1Button");
		// The ship is still over a unit away right after the tap; level select opens only once the
		// flight ends.
		Assert.True(Vector3.Distance(Pos("Spaceship"), Pos("HomeStar1")) > 1f);
		Wait(2f);
		Assert.Equal("LevelSelectScreen", Top());
		Assert.Equal("Cradle", Text("LevelSelectStarName"));
		Assert.True(Vector3.Distance(Pos("Spaceship"), Pos("HomeStar1")) < 0.5f);
		// The game now reports this star's two levels, its bonus level and its name.
		Assert.Equal(new List<string> { "Level_1_1", "Level_1_2" }, Game.Instance().GetLevelsInThisStar());
		Assert.True(Game.Instance().HasBonusLevel());
		Assert.Equal("Cradle", Game.Instance().GetPlanetName());

		Tap("LevelSelectBackButton");
		Assert.Equal("GalaxySelection", Top());
		// Back starts the flight to the galaxy's ship anchor, reached within two seconds.
		Assert.True(Vector3.Distance(Pos("Spaceship"), Pos("HomeGalaxyShipAnchor")) > 1f);
		Wait(2f);
		Assert.True(Vector3.Distance(Pos("Spaceship"), Pos("HomeGalaxyShipAnchor")) < 0.5f);
		Assert.True(Shown("HomeStar1Button") && Shown("NorthGalaxyButton"));
	}

	[Fact]
	public void RestartResumesAtTheSavedGalaxyAndStarOrFallsBackToTheDefault()
	{
		// With both a galaxy and a star saved, a restart goes straight to that star's level
		// select.
		Load(40, 0, "ScrapGalaxy", "ScrapStar1");
		Assert.Equal("LevelSelectScreen", Top());
		Assert.Equal("Junkyard", Text("LevelSelectStarName"));
		Assert.Equal(Pos("ScrapGalaxyCameraAnchor"), Camera.main.transform.position);
		Assert.Equal(new List<string> { "Level_3_1" }, Game.Instance().GetLevelsInThisStar());

		// An unknown galaxy name falls back to the home galaxy, ignores the saved star and
		// overwrites the saved galaxy name.
		Load(40, 0, "NoSuchGalaxy", "ScrapStar1");
		Assert.Equal("GalaxySelection", Top());
		Assert.Equal(Pos("HomeGalaxyCameraAnchor"), Camera.main.transform.position);
		Assert.True(Shown("HomeStar1Button"));
		Assert.Equal("HomeGalaxy", PlayerPrefs.GetString("CurrentGalaxyName"));
	}

	[Fact]
	public void WithoutTheNormalPackAVisitToAStarBringsTheReminderOnceOrTheOfferWhileOnline()
	{
		// Offline with the offer key set, the first visit shows the reminder, the second shows
		// nothing and the key stays; once online the next visit shows the special offer and
		// cancelling deletes the key.
		Application.internetReachability = NetworkReachability.NotReachable;
		PlayerPrefs.SetString(GalaxySelection.m_showSpecialOfferKey, "Planet3Unlocked");
		Load(0, 0, null);
		Assert.Equal("GalaxySelection", Top());
		Visit("HomeStar1");
		Assert.Equal("Enjoying the Game?", Text("DialogTitle"));
		Tap("DialogCancelButton");
		Visit("HomeStar1");
		Assert.Equal("GalaxySelection", Top());
		Assert.True(PlayerPrefs.HasKey(GalaxySelection.m_showSpecialOfferKey));

		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Visit("HomeStar1");
		Assert.Equal("Special Offer", Text("DialogTitle"));
		Tap("DialogCancelButton");
		Assert.False(PlayerPrefs.HasKey(GalaxySelection.m_showSpecialOfferKey));
	}

	[Fact]
	public void ALevelButtonLoadsThatLevelWithThePlayerAtItsSpawnPoint()
	{
		Load(0, 0, "HomeGalaxy", "HomeStar1");
		// The third level button (index 2) is hidden, as this star has two levels.
		Assert.Equal("1. First Steps", Text("LevelSelectLevel0ButtonCaption"));
		Assert.False(Shown("LevelSelectLevel2Button"));
		Tap("LevelSelectLevel1Button");
		Wait(0.2f);
		// Scenes.Levels[1] is the second level; after 0.2 seconds it is loaded and the player
		// stands at its spawn point.
		Assert.Equal(Scenes.Levels[1], Application.loadedLevelName);
		Assert.Equal(Pos("SpawnPoint"), Game.Instance().GetPlayerObject().transform.position);
	}

	[Fact]
	public void TheBonusButtonLoadsTheBonusLevelOnlyOnceEveryLevelOfTheStarIsCompleted()
	{
		Load(0, 0, "HomeGalaxy", "HomeStar1");
		// Only the first level is complete, so the bonus tap leaves TitleScreen loaded; once the
		// second is complete too, it loads Scenes.Levels[2].
		PlayerPrefs.SetInt(Scenes.Levels[0] + "CompletedStar", 1);
		Tap("LevelSelectBonusButton");
		Wait(0.2f);
		Assert.Equal("TitleScreen", Application.loadedLevelName);
		PlayerPrefs.SetInt(Scenes.Levels[1] + "CompletedStar", 1);
		Tap("LevelSelectBonusButton");
		Wait(0.2f);
		Assert.Equal(Scenes.Levels[2], Application.loadedLevelName);
		// Removed so later tests do not see these levels as completed.
		PlayerPrefs.DeleteKey(Scenes.Levels[0] + "CompletedStar");
		PlayerPrefs.DeleteKey(Scenes.Levels[1] + "CompletedStar");
	}

	[Fact]
	public void PauseOpensFromButtonKeysAndBackOnlyWhileShownAndAdsFollowTheScreen()
	{
		// Stopped after two frames, so the first Escape presses land while the map is still
		// appearing.
		Load(0, 0, null, seconds: 2 * Host.FrameTime);
		Key("Escape");
		Assert.Equal("PauseScreen", Top());
		// The advertisement hides while the pause screen is up and shows again when it closes.
		Assert.False(SkyNet.AdvertisementVisible);
		Key("Escape");
		Assert.Equal("GalaxySelection", Top());
		Assert.True(SkyNet.AdvertisementVisible);
		Wait(2f);
		// Each of the button tap, the Pause key and Escape opens the pause screen, and Resume
		// closes it.
		foreach (string open in new[] { "tap PauseButton", "key Pause", "key Escape" })
		{
			Program.Run(open);
			Assert.Equal("PauseScreen", Top());
			Tap("PauseResumeButton");
			Assert.Equal("GalaxySelection", Top());
		}

		int dashboards = SkyNet.DashboardShownCount;
		// The crystal button raises the dashboard count by one.
		Tap("CrystalButton");
		Assert.Equal(dashboards + 1, SkyNet.DashboardShownCount);

		// Right after the star tap, Escape leaves the map on top and the ad hidden rather than
		// opening the pause screen.
		Tap("HomeStar1Button");
		Key("Escape");
		Assert.Equal("GalaxySelection", Top());
		Assert.False(SkyNet.AdvertisementVisible);
	}

	[Fact]
	public void ShopOfflineShowsNoConnection()
	{
		Load(0, 0, null);
		// Reachability changes after the load, so the shop tap itself sees the offline state.
		Application.internetReachability = NetworkReachability.NotReachable;
		Tap("ShopButton");
		Assert.Equal("No Connection", Text("DialogTitle"));
		Assert.Equal("GenericDialog", Top());
		Tap("DialogButton0");
		Assert.Equal("GalaxySelection", Top());
	}
}
