// Stand-in for the Unity player: loads the prefs file, starts the save-game server stand-in on
// 127.0.0.1 (the game's save addresses reach it through the default proxy), builds the scenes,
// runs 30 frames a second of simulated time and reads typed commands, one a line.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Reflection;
using UnityEngine;

public static class Program
{
	const string Usage = "usage: Player PREFS_FILE [--saves SAVES_FILE]\n" +
		"commands: tap NAME | key KEYCODE | wait SECONDS | show | remotesave | language | quit";

	public static int Main(string[] args)
	{
		if (args.Length < 1 || args[0].StartsWith("-"))
		{
			Console.Error.WriteLine(Usage);
			return 2;
		}
		string saves = "savegames.txt";
		for (int i = 1; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--saves")
			{
				saves = args[i + 1];
			}
		}
		SaveGameServer server = new SaveGameServer(saves);
		HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + server.Start());

		PlayerPrefs.Load(args[0]);
		Scenes.RegisterAll();
		Host.LoadFirstLevel("TitleScreen");
		// The game is made in the first frame and its screens start in the second, before any command.
		Host.Run(2 * Host.FrameTime);

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (!Run(line.Trim()))
			{
				break;
			}
		}
		Host.Quit();
		server.Stop();
		return 0;
	}

	/// <summary>Runs one typed command; false on quit.</summary>
	public static bool Run(string line)
	{
		string[] parts = line.Split(new char[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length == 0)
		{
			return true;
		}
		string arg = parts.Length > 1 ? parts[1].Trim() : string.Empty;
		Console.WriteLine("> " + line);
		switch (parts[0])
		{
			case "quit":
				return false;
			case "wait":
				float seconds;
				if (float.TryParse(arg, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds))
				{
					Host.Run(seconds);
				}
				else
				{
					Console.WriteLine("wait: seconds expected");
				}
				break;
			case "key":
				KeyCode key;
				if (Enum.TryParse(arg, true, out key))
				{
					Input.PressKey(key);
					Host.RunFrame(Host.FrameTime);
				}
				else
				{
					Console.WriteLine("key: unknown key code '" + arg + "'");
				}
				break;
			case "tap":
				Tap(arg);
				break;
			case "show":
				Show();
				break;
			case "remotesave":
				// Stands in for the game's own caller of RemoteSave, which is not in the repository.
				Game.Instance().GetSaveToWeb().RemoteSave();
				Host.Run(0.2f);
				break;
			case "language":
				// Stands in for the game's own opener of the language select screen, which is not in the repository.
				Game.Instance().GetUIScreenManager().PushScreen(Game.Instance().GetComponentInChildren<LanguageSelectScreen>());
				break;
			default:
				Console.WriteLine("unknown command '" + parts[0] + "'\n" + Usage);
				break;
		}
		return true;
	}

	static List<UIScreen> Screens()
	{
		Game game = (Game)UnityEngine.Object.FindObjectOfType(typeof(Game));
		if (game == null)
		{
			return new List<UIScreen>();
		}
		FieldInfo f = typeof(UIScreenManager).GetField("m_screens", BindingFlags.Instance | BindingFlags.NonPublic);
		return new List<UIScreen>((List<UIScreen>)f.GetValue(game.GetUIScreenManager()));
	}

	/// <summary>A popup on top covers the screen with its backing: only its own buttons take touches.</summary>
	static bool Reachable(UIButton button)
	{
		List<UIScreen> screens = Screens();
		if (screens.Count == 0 || !screens[screens.Count - 1].IsPopUp())
		{
			return true;
		}
		for (Transform t = button.transform; t != null; t = t.parent)
		{
			if (t == screens[screens.Count - 1].transform)
			{
				return true;
			}
		}
		return false;
	}

	static bool Visible(UIButton button)
	{
		return button.gameObject.active && !button.IsHidden() && button.controlIsEnabled && Reachable(button);
	}

	static void Tap(string name)
	{
		foreach (UIButton button in (UIButton[])UnityEngine.Object.FindObjectsOfType(typeof(UIButton)))
		{
			if (button.name == name)
			{
				if (!Visible(button))
				{
					Console.WriteLine("tap: " + name + " is hidden, disabled or covered");
					return;
				}
				POINTER_INFO info = new POINTER_INFO();
				info.evt = POINTER_INFO.INPUT_EVENT.TAP;
				button.OnInput(ref info);
				Host.RunFrame(Host.FrameTime);
				return;
			}
		}
		Console.WriteLine("tap: no button named '" + name + "'");
	}

	static void Show()
	{
		Console.WriteLine("level: " + Application.loadedLevelName);
		List<string> names = new List<string>();
		foreach (UIScreen screen in Screens())
		{
			names.Add(screen.name);
		}
		Console.WriteLine("screens: " + (names.Count > 0 ? string.Join(" > ", names) : "(none)"));
		foreach (SpriteText text in (SpriteText[])UnityEngine.Object.FindObjectsOfType(typeof(SpriteText)))
		{
			if (!text.IsHidden() && !string.IsNullOrEmpty(text.Text))
			{
				Console.WriteLine("  text " + text.name + ": " + text.Text);
			}
		}
		names.Clear();
		foreach (UIButton button in (UIButton[])UnityEngine.Object.FindObjectsOfType(typeof(UIButton)))
		{
			if (Visible(button) && !string.IsNullOrEmpty(button.methodToInvoke))
			{
				names.Add(button.name);
			}
		}
		Console.WriteLine("buttons: " + string.Join(", ", names));
	}
}
