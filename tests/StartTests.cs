using UnityEngine;
using Xunit;

[Collection("Game")]
public class StartTests
{
	readonly GameFixture m_fixture;

	public StartTests(GameFixture fixture) { m_fixture = fixture; }

	[Fact]
	public void GameInstanceBuildsEveryManagerThroughTheFrameLoop()
	{
		Game game = Game.Instance();
		Assert.NotNull(game.GetUIScreenManager());
		Assert.NotNull(game.GetInteractableManager());
		Assert.NotNull(game.GetGameInputManager());
		Assert.NotNull(game.GetPlayerSpawnManager());
		Assert.NotNull(game.GetUnlockablesManager());
		Assert.NotNull(game.GetSaveManager());
		Assert.NotNull(game.GetPurchasesManager());
		Assert.NotNull(game.GetSaveToWeb());
		Assert.NotNull(game.GetAchievementsManager());
		Assert.NotNull(game.GetInventoryManager());
		Assert.NotNull(game.GetCollectablesManager());
		Assert.NotNull(game.GetGlassManager());
		Assert.NotNull(game.GetCheckpointManager());
		Assert.Same(game, Game.Instance());

		Game.LevelInfo first = game.m_levelInfos[0];
		Assert.Equal(first.m_numCollectablesInLevel, game.GetNumCollectablesInLevel(first.m_levelName));
		Assert.True(game.GetComponentInChildren<LoadingScreen>().m_text.IsHidden());
		Assert.Equal(GameFixture.SavedControlScheme, game.GetCurrentControlScheme());
		Assert.True(game.GetStoreKit().CanMakeNetworkTransaction());
	}
}
