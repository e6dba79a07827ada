using UnityEngine;

/// <summary>
/// One in each level: whether the level wants a player, and where it spawns.
/// </summary>
public class LevelAttributes : MonoBehaviour
{
	private static LevelAttributes m_instance;

	public bool			m_spawnPlayer;
	public Transform	m_defaultSpawnPoint;

	/// <summary>
	/// The current level's one. After a level load the old one is destroyed (null), so the new one
	/// is looked up.
	/// </summary>
	public static LevelAttributes Instance()
	{
		if (null == m_instance)
		{
			m_instance = (LevelAttributes)FindObjectOfType(typeof(LevelAttributes));
		}
		return m_instance;
	}
}
