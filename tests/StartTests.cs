/*
 * Checks the state the fixture's TitleScreen start leaves: level infos looked up by name, the
 * loading text hidden, the control scheme read from the saved pref, and StoreKit able to make
 * network transactions.
 */
using UnityEngine;
using Xunit;

[Collection("Game")]
public class StartTests
{
	readonly GameFixture m_fixture;

	public StartTests(GameFixture fixture) { m_fixture = fixture; }

	[Fact]
	public void GameInstanceMapsTheLevelsHidesTheLoadingScreenAndReadsTheControlScheme()
	{
		Game game = Game.Instance();
		Game.LevelInfo first = game.m_levelInfos[0];
		Assert.Equal(first.m_numCollectablesInLevel, game.GetNumCollectablesInLevel(first.m_levelName));
		Assert.True(game.GetComponentInChildren<LoadingScreen>().m_text.IsHidden());
		Assert.Equal(GameFixture.SavedControlScheme, game.GetCurrentControlScheme());
		Assert.True(game.GetStoreKit().CanMakeNetworkTransaction());
	}
}
