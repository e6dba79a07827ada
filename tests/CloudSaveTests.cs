/*
 * Checks that SaveToWeb sends the player's bought packs, inventory and level and player metrics to
 * the fixture's save-game server and brings them back on a restore. It also checks that SaveToWeb
 * refuses a second request while one is pending, and that bad or missing answers change nothing.
 * The tests also talk to that server directly through Post, so Kept can read back what it holds
 * for this device and app, and Proxy routes the game's HTTP traffic to a chosen port. State lives
 * in the shared PlayerPrefs and Game singleton, so each test resets the chunks, levels and items
 * it touches. The last test runs two Player processes that share one saves file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using UnityEngine;
using Xunit;

/// <summary>
/// SaveToWeb against the save-game server stand-in: the fixture's server, reached through the
/// default proxy (SaveToWeb's own address never leaves 127.0.0.1).
/// </summary>
[Collection("Game")]
public class CloudSaveTests
{
	const InventoryItem.EItemType Magnet = InventoryItem.EItemType.Magnet;
	readonly GameFixture m_fixture;

	public CloudSaveTests(GameFixture fixture) { m_fixture = fixture; }

	[Fact]
	public void RemoteSaveKeepsPacksInventoryAndMetricsAndRemoteRestoreBringsThemBack()
	{
		PurchaseManager purchases = Game.Instance().GetPurchasesManager();
		InventoryManager inventory = Game.Instance().GetInventoryManager();
		// Clears every level's completed star first, so the Lvl list in the expected save holds
		// only the two levels given a star here.
		ClearLevels();
		PlayerPrefs.SetInt("Level_1_2CompletedStar", 1);
		PlayerPrefs.SetFloat("Level_1_2BestTime", 42.5f);
		PlayerPrefs.SetInt("Level_1_2TimeStar", 1);
		PlayerPrefs.SetInt("Level_1_2BestScore", 900);
		PlayerPrefs.SetInt("Level_1_2CollectablesStar", 1);
		PlayerPrefs.SetInt("Level_Hell_1CompletedStar", 1);
		PlayerPrefs.SetInt("TotalPlayerDeaths", 7);
		PlayerPrefs.SetString("M2H_lastLanguage", "ZHS");
		// Non-consumable chunks are reset so the pack list reads 0 for all but the two bought
		// next.
		NoChunks();
		purchases.SetGameChunkPurchased((int)PurchaseManager.GameChunk.eInfernoPack, true);
		purchases.SetGameChunkPurchased((int)PurchaseManager.GameChunk.eOuterRimPack, true);
		inventory.AddItem(Magnet, 2);
		// Read back after adding, since the count includes any magnets already held; the restored
		// inventory is checked against this total.
		int magnets = inventory.GetItemCount(Magnet);
		try
		{
			string items = inventory.ToString();
			Program.Run("remotesave");
			// Each Lvl entry is an id followed by best time, time star, best score and
			// collectables star: Level_1_2 gives 2,42.5,1,900,1, and Level_Hell_1, with only its
			// completed star, gives 8H,0,0,0,0; KIA and Lang carry the deaths and language prefs.
			Assert.Equal("savegame=2|eNormalPack-0-eInfernoPack-1-eOuterRimPack-1-eNormalAndInferno-0-|" + items +
				"|Lvl=2,42.5,1,900,1&Lvl=8H,0,0,0,0&KIA=7&Lang=ZHS", Kept());

			NoChunks();
			inventory.RemoveItem(Magnet, magnets);
			// Local state is wiped so that only the restore can bring back the packs, the magnets
			// and the SavedInventory flag.
			PlayerPrefs.DeleteKey("SavedInventory");
			Game.Instance().GetSaveToWeb().RemoteRestore();
			// The restore completes during frames, so the host runs 0.2 seconds before the checks.
			Host.Run(0.2f);
			Assert.True(purchases.HasInfernoPack());
			Assert.True(purchases.GetGameChunkPurchased((int)PurchaseManager.GameChunk.eOuterRimPack));
			Assert.Equal(1, PlayerPrefs.GetInt("GameChunkBought7"));
			// A new manager is built and initialised so the magnet count comes from stored state
			// rather than from the live manager.
			InventoryManager reloaded = new InventoryManager();
			reloaded.Init();
			Assert.Equal(magnets, reloaded.GetItemCount(Magnet));
			Assert.Equal(1, PlayerPrefs.GetInt("SavedInventory"));
		}
		finally
		{
			// Runs even when an assertion fails, so later tests in the shared collection start
			// without these keys, packs or the two added magnets.
			ClearLevels();
			PlayerPrefs.DeleteKey("TotalPlayerDeaths");
			PlayerPrefs.DeleteKey("M2H_lastLanguage");
			NoChunks();
			inventory.RemoveItem(Magnet, 2);
		}
	}

	[Fact]
	public void ABusySaveToWebRefusesASecondRequest()
	{
		NoChunks();
		Post("2,2|eInfernoPack-1-||Lang="); // a kept save that a restore would bring back
		SaveToWeb web = Game.Instance().GetSaveToWeb();
		web.RemoteSave();
		web.RemoteRestore(); // refused: the save waits for the next Update
		Host.Run(0.2f);
		// The save ran and replaced the posted one with the inferno pack off, and the pack stays
		// unbought, so the restore never applied the posted save.
		Assert.StartsWith("savegame=2|eNormalPack-0-eInfernoPack-0-", Kept());
		Assert.False(Game.Instance().GetPurchasesManager().HasInfernoPack());
	}

	[Fact]
	public void AnUnknownVersionOrNoHeaderRestoresNothingAndWithNoServerTheGameGoesOn()
	{
		NoChunks();
		// Kept for the end, where the host's last exception must still be this same object after
		// all the failing requests.
		Exception last = Host.LastException;
		SaveToWeb web = Game.Instance().GetSaveToWeb();
		// The posted save carries version 3, which the restore does not accept, so the pack stays
		// off.
		Post("2,3|eInfernoPack-1-||Lang=");
		web.RemoteRestore();
		Host.Run(0.2f);
		Assert.False(Game.Instance().GetPurchasesManager().HasInfernoPack());

		SaveGameServer empty = new SaveGameServer();
		try
		{
			Proxy(empty.Start()); // nothing kept there: an answer without the savegame= header
			PlayerPrefs.DeleteKey("SavedInventory");
			web.RemoteRestore();
			Host.Run(0.2f);
			Assert.False(Game.Instance().GetPurchasesManager().HasInfernoPack());
			Assert.Equal(0, PlayerPrefs.GetInt("SavedInventory")); // tried again at the next start

			empty.Stop(); // the proxy now points at a closed local port
			web.RemoteSave();
			Host.Run(0.2f);
			web.RemoteRestore();
			Host.Run(0.2f);
		}
		finally
		{
			empty.Stop();
			// Points the game back at the fixture's server for the rest of this test and for later
			// tests.
			Proxy(m_fixture.Port);
		}
		Assert.Same(last, Host.LastException);
		web.RemoteSave(); // idle again: not refused as busy
		Host.Run(0.2f);
		Assert.StartsWith("savegame=2|", Kept());
	}

	[Fact]
	public void APlayerFirstRunRestoresWhatAnotherPrefsFileSavedThroughTheServer()
	{
		// A fresh temporary folder holds both prefs files and the shared saves file, and is
		// deleted afterwards.
		string dir = Path.Combine(Path.GetTempPath(), "cloudsave-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		string saves = Path.Combine(dir, "saves.txt");
		// Prefs lines are a type tag, key and value separated by tabs; player a starts with chunk
		// 1 bought and SavedInventory set.
		File.WriteAllText(Path.Combine(dir, "a.prefs"), "i\tGameChunkBought1\t1\ni\tSavedInventory\t1\n");
		try
		{
			Player(dir, "a.prefs", saves, "wait 1\nremotesave\nquit\n");
			// Player b has no prefs file, so its first run restores what player a saved through
			// the server that both processes give the same saves file.
			string log = Player(dir, "b.prefs", saves, "wait 1\nquit\n");
			Assert.Contains("SaveToWeb completed restoring", log);
			string prefs = File.ReadAllText(Path.Combine(dir, "b.prefs"));
			Assert.Contains("i\tGameChunkBought1\t1", prefs);
			Assert.Contains("i\tSavedInventory\t1", prefs);
		}
		finally
		{
			Directory.Delete(dir, true);
		}
	}

	/// <summary>The Player as the README starts it, on its own process, with typed input.</summary>
	static string Player(string dir, string prefs, string saves, string input)
	{
		// Runs in dir, so the bare prefs file names passed below resolve there.
		ProcessStartInfo start = new ProcessStartInfo("dotnet") { WorkingDirectory = dir, RedirectStandardInput = true, RedirectStandardOutput = true };
		foreach (string arg in new[] { Path.Combine(AppContext.BaseDirectory, "Player.dll"), prefs, "--saves", saves })
		{
			start.ArgumentList.Add(arg);
		}
		using (Process process = Process.Start(start))
		{
			process.StandardInput.Write(input);
			// Closing stdin ends the typed script; all output is read before WaitForExit so a full
			// output pipe cannot stall the child.
			process.StandardInput.Close();
			string output = process.StandardOutput.ReadToEnd();
			process.WaitForExit();
			Assert.Equal(0, process.ExitCode);
			return output;
		}
	}

	static void ClearLevels()
	{
		foreach (string level in Scenes.Levels)
		{
			PlayerPrefs.DeleteKey(level + "CompletedStar");
		}
	}

	static void NoChunks()
	{
		for (int i = 0; i < (int)PurchaseManager.GameChunk.eGameChunkCount; i++)
		{
			if (!PurchaseManager.IsConsumable[i])
			{
				Game.Instance().GetPurchasesManager().SetGameChunkPurchased(i, false);
			}
		}
	}

	/// <summary>
	/// Sets the process-wide default proxy, which carries the game's requests to the server
	/// listening on this port.
	/// </summary>
	static void Proxy(int port) { HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + port); }

	/// <summary>Sends "udid,appid,OP" for this device and app, as SaveToWeb does; answers the reply.</summary>
	string Post(string op)
	{
		WWWForm form = new WWWForm();
		form.AddField("d", SystemInfo.deviceUniqueIdentifier + "," + Game.Instance().GetBundleIdentifier() + "," + op);
		return new WWW("http://127.0.0.1:" + m_fixture.Port + "/", form).text;
	}

	/// <summary>
	/// Op 1 asks the server for the save it keeps for this device and app; the reply starts with
	/// savegame= when one is kept.
	/// </summary>
	string Kept() { return Post("1"); }
}
