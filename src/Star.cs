using System;
using UnityEngine;

/// <summary>
/// A star (planet) of a galaxy on the map, holding the levels played there. It hands itself to the
/// map's GalaxySelection, and its button's taps come here.
/// </summary>
public class Star : MonoBehaviour
{
	[Serializable]
	public class LevelData
	{
		public string m_levelToLoad;
	}

	public StarSelectButton	m_starButton;
	public string			m_starName;
	public int				m_worldNumber;
	public LevelData[]		m_levelData;
	public string			m_bonusLevelName;
	public int				m_numJunkToUnlock;
	public bool				m_requiresFlamingJunkToUnlock;

	// Set in the scene.
	public GalaxySelection	m_galaxySelection;

	void Start()
	{
		m_galaxySelection.AddStarChild(this);
	}

	/// <summary>
	/// The star button's methodToInvoke: the widget itself decides whether the star is unlocked.
	/// </summary>
	public void OnStarButtonHit()
	{
		m_starButton.OnStarButtonHit();
	}
}
