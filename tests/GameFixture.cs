using System.Net;
using System.Net.Http;
using UnityEngine;
using Xunit;

/// <summary>
/// One game per process: the Player's own scenes, a save-game server stand-in on 127.0.0.1 behind
/// the default proxy, the TitleScreen loaded and run until the game is up.
/// </summary>
public class GameFixture
{
	public const int SavedControlScheme = 2;
	public readonly SaveGameServer Server = new SaveGameServer();
	public readonly int Port;

	public GameFixture()
	{
		Port = Server.Start();
		HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + Port);
		PlayerPrefs.DeleteAll();
		PlayerPrefs.SetInt("ControlScheme", SavedControlScheme);
		Scenes.RegisterAll();
		Host.LoadFirstLevel("TitleScreen");
		Host.Run(2f);
	}
}

[CollectionDefinition("Game")]
public class GameCollection : ICollectionFixture<GameFixture> { }
