/*
 * Provides the helpers the input and level tests build on, and tests level loading, level info,
 * inventory and save data. Recorder logs level, interactable and input messages sent to its
 * methods by name. TestLevels builds two small scenes in code and registers them with Host as the
 * Player does. Each scene has a camera, a default spawn point, two interactables on one line of
 * sight, and a Menu and a GamePlay listener that both target the Recorder. The tests load these
 * levels through Game, step frames, check PlayerPrefs totals and player and camera placement, then
 * restore what they changed.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Xunit;

/// <summary>Records the messages that reach it.</summary>
public class Recorder : MonoBehaviour
{
	public List<string> m_log = new List<string>();
	/// <summary>
	/// The last state handed to each context's listener; the input tests compare these by value and
	/// by reference.
	/// </summary>
	public GameInputManager.cInputState m_menu, m_play;
	public bool m_offOnInput;

	void LevelExit() { m_log.Add("LevelExit"); }
	void OnLevelStart(int level) { m_log.Add("OnLevelStart"); }
	void OnInteractableStateChange(Interactable.iInteractableMessageData data)
	{
		// The cast assumes only state changes arrive here; each entry reads sender name, colon,
		// destination state, such as "Back:On".
		Interactable.InteractableStateChange change = (Interactable.InteractableStateChange)data;
		m_log.Add(change.m_sender.name + ":" + change.m_destState);
	}
	void OnMenuInput(GameInputManager.cInputState s) { m_menu = s; }
	/// <summary>
	/// Deactivating here happens inside the GamePlay dispatch, which the input test uses to check
	/// that dispatch carries on.
	/// </summary>
	void OnPlayInput(GameInputManager.cInputState s) { m_play = s; if (m_offOnInput) { gameObject.active = false; } }
	void Tapped() { m_log.Add("tap"); }
}

/// <summary>An interactable that records whether each touch on it ended or was aborted.</summary>
public class EndingInteractable : Interactable
{
	public List<string> m_endings = new List<string>();
	/// <summary>
	/// The base calls run after logging so the interactable still changes state as usual.
	/// </summary>
	public override void OnTouchEnd(Vector2 pos) { m_endings.Add("end"); base.OnTouchEnd(pos); }
	public override void OnTouchAbort() { m_endings.Add("abort"); base.OnTouchAbort(); }
}

/// <summary>Levels registered as the Player does: "TestLevel" wants a player, "QuietLevel" none.</summary>
public static class TestLevels
{
	static GameObject Build(string name, bool spawn)
	{
		GameObject root = Scenes.Obj(name, null);
		GameObject cam = Scenes.Obj("Main Camera", root.transform);
		cam.tag = "MainCamera";
		// The camera sits at z -10, so a ray through the screen centre crosses Front at z 0 and
		// Back at z 5.
		cam.transform.position = new Vector3(0f, 0f, -10f);
		cam.AddComponent<Camera>();
		cam.AddComponent<CameraScrolling>();
		GameObject rec = Scenes.Obj("Recorder", root.transform);
		rec.AddComponent<Recorder>();
		SpawnPoint point = Scenes.Obj("SpawnPoint", root.transform, 3f, 2f).AddComponent<SpawnPoint>();
		// Made the level's default spawn; the load test expects the player there and the camera
		// offset by -7 on z.
		point.m_spawnPointName = "Start";
		point.m_useNewCameraSettings = true;
		point.m_spawnCameraSettings = new CameraSettings();
		LevelAttributes attributes = Scenes.Obj("LevelAttributes", root.transform).AddComponent<LevelAttributes>();
		attributes.m_spawnPlayer = spawn;
		attributes.m_defaultSpawnPoint = point.transform;
		// Back is created and registered before Front, which the touch test relies on.
		foreach (string item in new string[] { "Back", "Front" })
		{
			GameObject go = Scenes.Obj(item, root.transform);
			go.transform.position = new Vector3(0f, 0f, item == "Back" ? 5f : 0f);
			go.AddComponent<BoxCollider>();
			go.AddComponent<EndingInteractable>().m_stateChangeListeners = new GameObject[] { rec };
		}
		// One Menu and one GamePlay listener, both targeting the Recorder.
		Listener(root.transform, rec, false);
		Listener(root.transform, rec, true);
		return root;
	}

	public static GameInputListener Listener(Transform parent, GameObject target, bool play)
	{
		GameInputListener listener = Scenes.Obj("Listener", parent).AddComponent<GameInputListener>();
		listener.m_gameObject = target;
		listener.m_context = play ? GameInputManager.eInputContext.GamePlay : GameInputManager.eInputContext.Menu;
		listener.m_function = play ? "OnPlayInput" : "OnMenuInput";
		return listener;
	}

	public static void Register()
	{
		// Each call builds new roots and registers them again under the same names, with Authoring
		// on only while they are registered.
		Host.Authoring = true;
		Host.RegisterLevel("TestLevel", Build("TestLevel", true));
		Host.RegisterLevel("QuietLevel", Build("QuietLevel", false));
		Host.Authoring = false;
	}

	public static Recorder LoadQuiet()
	{
		Register();
		Game.Instance().LoadLevel("QuietLevel");
		Host.Run(0.1f);
		return (Recorder)Object.FindObjectOfType(typeof(Recorder));
	}

	/// <summary>Back to the map, which lets a kept player go.</summary>
	public static void Leave()
	{
		Game.Instance().LoadLevel("TitleScreen");
		Host.Run(3f);
	}
}

[Collection("Game")]
public class LevelFlowTests
{
	public LevelFlowTests(GameFixture fixture) { }

	[Fact]
	public void LoadLevelExitsTheOldLevelSecuresScrapAndStartsTheNewOneAFrameLater()
	{
		Game game = Game.Instance();
		UIScreenManager ui = game.GetUIScreenManager();
		LoadingScreen loading = game.GetComponentInChildren<LoadingScreen>();
		TestLevels.Register();
		Host.LastException = null;
		// Seeds saved totals so the load's additions show: 40 + 5 over highscore gives 45, and 10
		// + 2 deaths gives 12.
		PlayerPrefs.SetInt("TotalValueOfCollectablesSecured", 40);
		PlayerPrefs.SetInt("TotalValueOfFlamingCollectablesSecured", 7);
		PlayerPrefs.SetInt("TotalPlayerDeaths", 10);
		game.GetCollectablesManager().m_valueOverHighscore = 5;
		game.PlayerDied();
		game.PlayerDied();
		Assert.Equal(2, game.GetNumPlayerDeaths());
		ui.PushScreen(ui.m_gameScreen);

		// LoadLevel does its bookkeeping at once: game mode ends, scrap and deaths go into the
		// saved totals, the death count resets and the loading text shows.
		game.LoadLevel("TestLevel");
		Assert.False(ui.IsInGameMode());
		Assert.Equal(45, PlayerPrefs.GetInt("TotalValueOfCollectablesSecured"));
		Assert.Equal(12, PlayerPrefs.GetInt("TotalPlayerDeaths"));
		Assert.Equal(0, game.GetNumPlayerDeaths());
		Assert.False(loading.m_text.IsHidden());
		// After the first frame the level exists, but OnLevelStart hasn't run and the loading text
		// still shows; both change on the second frame.
		Host.RunFrame(Host.FrameTime);
		Recorder first = (Recorder)Object.FindObjectOfType(typeof(Recorder));
		Assert.Empty(first.m_log);
		Assert.False(loading.m_text.IsHidden());
		Host.RunFrame(Host.FrameTime);
		Assert.True(loading.m_text.IsHidden());
		Assert.Equal(new string[] { "OnLevelStart" }, first.m_log); // once, though nested under the level

		HermesController player = (HermesController)game.GetPlayerController();
		Transform spawn = LevelAttributes.Instance().m_defaultSpawnPoint;
		Assert.Equal(spawn.position, player.transform.position);
		// The camera sits at the spawn offset by -7 on z, with a single entry on CameraScrolling's
		// settings stack.
		Assert.Equal(spawn.position + new Vector3(0f, 0f, -7f), Camera.main.transform.position);
		Assert.Single(Camera.main.GetComponent<CameraScrolling>().m_settingsStack);

		// Again with inferno scrap: the old level hears LevelExit, the kept player loses its power-ups.
		player.m_powerupsActive = true;
		// With inferno scrap set, the 3 over highscore goes to the flaming total (7 to 10) while
		// the normal total stays at 45.
		game.GetCollectablesManager().m_valueOverHighscore = 3;
		game.GetCollectablesManager().m_hasInfernoScrap = true;
		game.LoadLevel("TestLevel");
		Assert.Contains("LevelExit", first.m_log);
		Assert.Equal(10, PlayerPrefs.GetInt("TotalValueOfFlamingCollectablesSecured"));
		Assert.Equal(45, PlayerPrefs.GetInt("TotalValueOfCollectablesSecured"));
		Host.Run(0.1f);
		// The same controller object survives the reload, with its power-ups switched off.
		Assert.Same(player, game.GetPlayerController());
		Assert.False(player.m_powerupsActive);

		// The map has no spawn point: the player is let go there, with no error.
		TestLevels.Leave();
		// Unity's == reports a destroyed object as null.
		Assert.True(player == null);
		Assert.Null(Host.LastException);
	}

	[Fact]
	public void LevelInfoIsUpdatedOrAdded()
	{
		Game game = Game.Instance();
		Game.LevelInfo[] infos = game.m_levelInfos;
		Game.LevelInfo first = infos[0];
		// Kept so the shared game's first level info can be put back.
		int num = first.m_numCollectablesInLevel, value = first.m_valueOfCollectablesInLevel;
		// An existing name is updated in place: the array keeps its length and the same LevelInfo
		// object changes.
		game.SetNumCollectablesInLevel(first.m_levelName, 99, 98);
		Assert.Equal(infos.Length, game.m_levelInfos.Length);
		Assert.Equal(new int[] { 99, 98 }, new int[] { first.m_numCollectablesInLevel, first.m_valueOfCollectablesInLevel });
		Assert.Equal(new int[] { 99, 98 }, new int[] { game.GetNumCollectablesInLevel(first.m_levelName), game.GetValueOfCollectablesInLevel(first.m_levelName) });
		// An unknown name is appended as a new entry.
		game.SetNumCollectablesInLevel("NewLevel", 3, 4);
		Assert.Equal(new int[] { 3, 4 }, new int[] { game.GetNumCollectablesInLevel("NewLevel"), game.GetValueOfCollectablesInLevel("NewLevel") });
		Assert.Equal(infos.Length + 1, game.m_levelInfos.Length);
		Assert.True(game.HasLevelInfo("NewLevel") && game.HasLevelInfo(first.m_levelName));
		Assert.False(game.HasLevelInfo("Nowhere"));
		// The array is restored first, then the first entry's counts, since the update above
		// changed that object itself.
		game.m_levelInfos = infos;
		game.SetNumCollectablesInLevel(first.m_levelName, num, value);

		// For an unknown level the count getter throws, the value getter returns 0 and the three
		// name getters return empty strings.
		Assert.Throws<KeyNotFoundException>(delegate { game.GetNumCollectablesInLevel("Nowhere"); });
		Assert.Equal(0, game.GetValueOfCollectablesInLevel("Nowhere"));
		Assert.Equal("", game.GetLevelFancyName("Nowhere") + game.GetNumericalLevelName("Nowhere") + game.GetYoutubeURLForLevelName("Nowhere"));
	}

	[Fact]
	public void InventoryStartsAtOneSavesEachChangeAndLoadsTheNewerOfTwoSlots()
	{
		DateTimeFormatInfo format = new CultureInfo("en-US", false).DateTimeFormat;
		// With no saved count, Init starts the items at 1, as Invincibility and later Magnet show.
		PlayerPrefs.DeleteKey("InventoryCount");
		InventoryManager inv = new InventoryManager();
		inv.Init();
		Assert.Equal(1, inv.GetItemCount(InventoryItem.EItemType.Invincibility));
		List<string> heard = new List<string>();
		inv.InventoryItemAddedDelegate = delegate(InventoryItem.EItemType t, int c) { heard.Add("+" + c); };
		inv.InventoryItemRemovedDelegate = delegate(InventoryItem.EItemType t, int c) { heard.Add("-" + c); };
		Assert.True(inv.AddItem(InventoryItem.EItemType.Magnet, 4));
		Assert.True(inv.RemoveItem(InventoryItem.EItemType.Magnet, 2));
		// Removing more than is held fails and fires no removed delegate, as the heard list shows.
		Assert.False(inv.RemoveItem(InventoryItem.EItemType.Magnet, 9));
		Assert.Equal(new string[] { "+4", "-2" }, heard);
		// A fresh manager reads 1 + 4 - 2 = 3, so each change was saved.
		InventoryManager reloaded = new InventoryManager();
		reloaded.Init();
		Assert.Equal(3, reloaded.GetItemCount(InventoryItem.EItemType.Magnet));

		// Slot 0 is bad (no count), slot 1 is newer than slot 2.
		PlayerPrefs.SetInt("InventoryCount", 3);
		for (int i = 0; i < 3; i++)
		{
			PlayerPrefs.SetString("ItemType" + i, "Magnet");
			// Slot i is stamped i days earlier and holds 9 - 2i, so the slots hold 9, 7 and 5;
			// with slot 0's count deleted, the newest valid slot gives 7.
			PlayerPrefs.SetString("ItemTimeStamp" + i, new System.DateTime(2020, 1, 3 - i).ToString(format));
			PlayerPrefs.SetInt("ItemCount" + i, 9 - 2 * i);
		}
		PlayerPrefs.DeleteKey("ItemCount0");
		InventoryManager loaded = new InventoryManager();
		loaded.Init();
		Assert.Equal(7, loaded.GetItemCount(InventoryItem.EItemType.Magnet));
		Assert.Equal(1, loaded.GetItemCount(InventoryItem.EItemType.ScrapMultiplier));

		// A cloud inventory reads back whatever the cultures of the writing and reading devices.
		CultureInfo culture = CultureInfo.CurrentCulture;
		foreach (string writer in new string[] { "nl-NL", "en-US" })
		{
			// Writing under nl-NL and en-US and reading under en-GB must give back the same text
			// and count.
			CultureInfo.CurrentCulture = new CultureInfo(writer);
			string saved = loaded.ToString();
			CultureInfo.CurrentCulture = new CultureInfo("en-GB");
			InventoryManager copy = new InventoryManager();
			copy.Deserialize(saved);
			Assert.Equal(loaded.ToString(), copy.ToString());
			Assert.Equal(7, copy.GetItemCount(InventoryItem.EItemType.Magnet));
		}
		CultureInfo.CurrentCulture = culture;
		// Writes the shared game's own inventory back over the slots seeded above.
		Game.Instance().GetInventoryManager().SaveToPlayerPrefs();
	}

	[Fact]
	public void SaveManagerMutesAndClearsAllButPurchasesInventoryMuteAndControlScheme()
	{
		Game game = Game.Instance();
		SaveManager saves = game.GetSaveManager();
		game.SetCurrentControlScheme(3);
		Assert.Equal(3, saves.GetCurrentControlScheme());
		saves.SetMuteState(true);
		Assert.True(saves.GetMuteState());
		Assert.Equal(0f, AudioListener.volume);
		PlayerPrefs.SetInt("TotalPlayerDeaths", 3);
		// ClearSaveData drops progress such as deaths but keeps the mute flag, the control scheme,
		// the four inventory slots and the purchase flags.
		saves.ClearSaveData();
		Assert.False(PlayerPrefs.HasKey("TotalPlayerDeaths"));
		Assert.Equal(1, PlayerPrefs.GetInt("AudioMuted"));
		Assert.Equal(3, saves.GetCurrentControlScheme());
		Assert.Equal(3, game.GetCurrentControlScheme());
		Assert.Equal(4, PlayerPrefs.GetInt("InventoryCount"));
		Assert.True(PlayerPrefs.HasKey("GameChunkBought0"));
		saves.SetMuteState(false);
		Assert.Equal(1f, AudioListener.volume);
		// Puts back the scheme the fixture saved.
		game.SetCurrentControlScheme(GameFixture.SavedControlScheme);
	}
}
