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

	static readonly string[] Codes = { "EN", "ZHCN", "DE", "ES", "FR", "HK", "IT", "JA", "KO", "ZHTW", "OK" };

	/// <summary>The code that opens the screen is not in the repository: a prefab as the editor would hold it, instantiated and started, then pushed.</summary>
	static LanguageSelectScreen Open()
	{
		Host.Authoring = true;
		LanguageSelectScreen s = Scenes.Obj("LanguageSelectScreen", null).AddComponent<LanguageSelectScreen>();
		s.m_fadeSprite = Scenes.Sprite("LanguageFade", s.transform, 960f);
		s.m_dialogBox = Scenes.Sprite("LanguageDialog", s.transform, 400f);
		s.m_title = Scenes.Text("LanguageTitle", s.transform);
		s.m_title.Text = "Language";
		s.m_Buttons = Scenes.Obj("LanguageButtons", s.transform);
		s.m_flagButtons = Scenes.Obj("LanguageFlags", s.m_Buttons.transform);
		foreach (string code in Codes)
		{
			Scenes.Button(code + "Button", s.m_flagButtons.transform, s, code + "ButtonPressed");
		}
		Host.Authoring = false;
		s = (LanguageSelectScreen)UnityEngine.Object.Instantiate(s);
		Host.RunFrame(Host.FrameTime);
		Game.Instance().GetUIScreenManager().PushScreen(s);
		return s;
	}

	static void RunUntil(Func<bool> done)
	{
		for (int i = 0; i < 60 && !done(); i++)
		{
			Host.RunFrame(Host.FrameTime);
		}
		Assert.True(done());
	}

	static bool AllHidden(LanguageSelectScreen s)
	{
		return s.m_fadeSprite.IsHidden() && s.m_dialogBox.IsHidden() && s.m_title.IsHidden() && !s.m_Buttons.active && !s.m_flagButtons.active;
	}

	static string MapText(string name)
	{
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
		Assert.Equal(gameTime, Time.time);

		ui.PopScreen();
		Assert.True(AllHidden(s));
		Host.RunFrame(Host.FrameTime);
		Assert.Equal(1f, Time.timeScale);

		// Popped while widening and pushed again, it still widens to the box's first width.
		ui.PushScreen(s);
		RunUntil(() => !s.m_dialogBox.IsHidden());
		Host.Run(0.1f);
		ui.PopScreen();
		ui.PushScreen(s);
		Host.Run(1f);
		Assert.Equal(400f, s.m_dialogBox.width, 3);
		ui.PopScreen();
		UnityEngine.Object.Destroy(s.gameObject);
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
			Assert.True(s == null && AllHidden(s));
			Assert.Equal(1f, Time.timeScale);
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
			Language.SwitchLanguage(LanguageCode.EN);
		}
	}

	static Dictionary<string, string> Table(string code)
	{
		return File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "Languages", code + ".txt"))
			.Where(l => l.Contains('=') && !l.StartsWith("#"))
			.ToDictionary(l => l.Substring(0, l.IndexOf('=')).Trim(), l => l.Substring(l.IndexOf('=') + 1));
	}

	[Fact]
	public void TheTablesHoldEveryKeyOfTheScriptsAndTheMapInEnglishAndSimplifiedChinese()
	{
		DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
		while (!File.Exists(Path.Combine(dir.FullName, "src", "Game.cs")))
		{
			dir = dir.Parent;
		}
		HashSet<string> keys = new HashSet<string>();
		foreach (string file in Directory.GetFiles(Path.Combine(dir.FullName, "src"), "*.cs"))
		{
			foreach (Match m in Regex.Matches(File.ReadAllText(file), "Language\\.Get\\(\\s*\"([^\"]+)\"\\s*\\)"))
			{
				keys.Add(m.Groups[1].Value);
			}
		}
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
		Assert.Empty(keys.Where(k => string.IsNullOrEmpty(en.GetValueOrDefault(k)) || string.IsNullOrEmpty(zhs.GetValueOrDefault(k))));
	}
}
