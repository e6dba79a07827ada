using UnityEngine;

/// <summary>
/// Tracks the collectables (scrap) picked up in the current level. The level content that hands
/// them over is not in this project, so it holds only what the Game asks of it.
/// </summary>
public class CollectablesManager
{
	// Value picked up this level above the level's highscore, and whether any of it was inferno scrap.
	public int m_valueOverHighscore;
	public bool m_hasInfernoScrap;

	public void Init()
	{
		ClearLevelState();
	}

	public void Update()
	{
	}

	public void PlayerDied()
	{
	}

	public void OnLevelStartPre()
	{
		ClearLevelState();
	}

	public void OnLevelStart()
	{
		ClearLevelState();
	}

	public int GetValueOfRecievedCollectablesOverHighscore()
	{
		return m_valueOverHighscore;
	}

	public bool HasInfernoScrap()
	{
		return m_hasInfernoScrap;
	}

	void ClearLevelState()
	{
		m_valueOverHighscore = 0;
		m_hasInfernoScrap = false;
	}
}
