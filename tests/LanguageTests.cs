/*
 * Tests the language select screen opened through the Player's "language" command. Covered are its
 * fade, its widening dialog and button reveal while game time is paused, and its teardown when
 * popped. The language buttons must switch, save and reload the map. Both the English and the
 * Simplified Chinese tables must hold every key the game looks up. Time moves only through Host
 * frames, and the switch test restores English in a finally block because other test classes share
 * the game.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class LanguageTests
{
	readonly GameFixture m_fixture;

	public LanguageTests(GameFixture fixture) { m_fixture = fixture; }

	/// <summary>Opens the screen that Framework/Game holds, as the Player's language command does.</summary>
	static LanguageSelectScreen Open()
	{
		// Program.Run takes a text command as the Player would; the screen is then found among the
		// game object's children.
		Program.Run("language");
		return Game.Instance().GetComponentInChildren<LanguageSelectScreen>();
	}

	static void RunUntil(Func<bool> done)
	{
		// Waits at most 60 frames and then asserts, so a condition that is never met fails instead
		// of hanging.
		for (int i = 0; i < 60 && !done(); i++)
		{
			Host.RunFrame(Host.FrameTime);
		}
		Assert.True(done());
	}

	static bool AllHidden(LanguageSelectScreen s)
	{
		// True only when the three sprites are hidden and both button groups are deactivated.
		return s.m_fadeSprite.IsHidden() && s.m_dialogBox.IsHidden() && s.m_title.IsHidden() && !s.m_Buttons.active && !s.m_flagButtons.active;
	}

	static string MapText(string name)
	{
		// Single throws unless exactly one SpriteText has that name.
		return ((SpriteText[])UnityEngine.Object.FindObjectsOfType(typeof(SpriteText))).Single(t => t.name == name).Text;
	}

	[Fact]
	public void PushedItFadesWidensShowsTheButtonsAndWaitsPausingTheGame_PoppedItHidesAll()
	{
		UIScreenManager ui = Game.Instance().GetUIScreenManager();
		LanguageSelectScreen s = Open();
		Assert.True(!s.m_fadeSprite.IsHidden() && s.m_dialogBox.IsHidden() && !s.m_Buttons.active);
		Host.RunFrame(Host.FrameTime);
		float gameTime = Time.time;
		// One frame in, the fade is partway to its 0.6 target and the time scale is already 0.
		Assert.InRange(s.m_fadeSprite.color.a, 0.01f, 0.59f);
		Assert.Equal(0f, Time.timeScale);

		RunUntil(() => !s.m_dialogBox.IsHidden());
		Assert.Equal(0.6f, s.m_fadeSprite.color.a, 3);
		Assert.InRange(s.m_dialogBox.width, 0f, 399f);
		Assert.True(s.m_title.IsHidden() && !s.m_Buttons.active);

		RunUntil(() => !s.m_title.IsHidden());
		Assert.Equal(400f, s.m_dialogBox.width, 3);
		Assert.True(s.m_flagButtons.active);
		Assert.True(s.m_title.color.a < 1f);
		Host.Run(1f);
		Assert.Equal(1f, s.m_title.color.a, 3);
		// Time.time hasn't moved over a second of host frames, so the screen animates while game
		// time stays paused.
		Assert.Equal(gameTime, Time.time);

		ui.PopScreen();
		Assert.True(AllHidden(s));
		Host.RunFrame(Host.FrameTime);
		Assert.Equal(1f, Time.timeScale);

		// Popped while widening and pushed again, it still widens to the box's first width.
		ui.PushScreen(s);
		RunUntil(() => !s.m_dialogBox.IsHidden());
		// A tenth of a second lets the width move partway before the pop.
		Host.Run(0.1f);
		ui.PopScreen();
		ui.PushScreen(s);
		Host.Run(1f);
		Assert.Equal(400f, s.m_dialogBox.width, 3);
		ui.PopScreen();
		Host.RunFrame(Host.FrameTime);
	}

	[Fact]
	public void ALanguageButtonSwitchesSavesAndLoadsTheMapInThatLanguage()
	{
		try
		{
			LanguageSelectScreen s = Open();
			Host.Run(1f);
			Program.Run("tap ZHCNButton");
			Host.Run(3f);
			Assert.True(AllHidden(s));
			Assert.Equal(1f, Time.timeScale);
			// The tap saves the code under M2H_lastLanguage, the metrics string ends with it, and
			// the reloaded map shows that language's galaxy name.
			Assert.Equal("ZHS", PlayerPrefs.GetString("M2H_lastLanguage"));
			Assert.EndsWith("Lang=ZHS", Game.Instance().GetSaveToWeb().CreatePlayerMetrics());
			Assert.Equal("TitleScreen", Application.loadedLevelName);
			Assert.Equal("废料星云", MapText("NorthGalaxyButtonName"));

			// No German table: English.
			Open();
			Host.Run(1f);
			Program.Run("tap DEButton");
			Host.Run(3f);
			Assert.Equal("DE", PlayerPrefs.GetString("M2H_lastLanguage"));
			Assert.Equal("Scrap Nebula", MapText("NorthGalaxyButtonName"));
		}
		finally
		{
			// Restores English even when an assert failed, since the other tests compare English
			// text.
			Language.SwitchLanguage(LanguageCode.EN);
		}
	}

	static Dictionary<string, string> Table(string code)
	{
		// Reads key=value lines; lines without '=' or starting with # are skipped, keys are
		// trimmed, values keep everything after the first '=', and a duplicate key makes
		// ToDictionary throw.
		return File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "Languages", code + ".txt"))
			.Where(l => l.Contains('=') && !l.StartsWith("#"))
			.ToDictionary(l => l.Substring(0, l.IndexOf('=')).Trim(), l => l.Substring(l.IndexOf('=') + 1));
	}

	[Fact]
	public void TheTablesHoldEveryKeyOfTheScriptsAndTheMapInEnglishAndSimplifiedChinese()
	{
		DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
		// Walks up from the test binary until a folder holds src/Game.cs; the loop needs such a
		// folder above it.
		while (!File.Exists(Path.Combine(dir.FullName, "src", "Game.cs")))
		{
			dir = dir.Parent;
		}
		HashSet<string> keys = new HashSet<string>();
		foreach (string file in Directory.GetFiles(Path.Combine(dir.FullName, "src"), "*.cs"))
		{
			// Catches only literal keys passed straight to Language.Get, which is why galaxy names
			// and level lookup keys are added below.
			foreach (Match m in Regex.Matches(File.ReadAllText(file), "Language\\.Get\\(\\s*\"([^\"]+)\"\\s*\\)"))
			{
				keys.Add(m.Groups[1].Value);
			}
		}
		// Guards the regex: if it matched nothing, the set would be nearly empty and the final
		// check would prove little.
		Assert.Contains("NoConnectionBody", keys);
		Galaxy[] galaxies = (Galaxy[])UnityEngine.Object.FindObjectsOfType(typeof(Galaxy));
		Assert.True(galaxies.Length >= 3);
		foreach (Galaxy g in galaxies)
		{
			keys.Add(g.name);
		}
		foreach (Game.LevelInfo info in Game.Instance().m_levelInfos)
		{
			keys.Add(info.m_LocLookup);
		}
		Dictionary<string, string> en = Table("EN"), zhs = Table("ZHS");
		// A key fails when it is missing or empty in either table.
		Assert.Empty(keys.Where(k => string.IsNullOrEmpty(en.GetValueOrDefault(k)) || string.IsNullOrEmpty(zhs.GetValueOrDefault(k))));
	}
}
