using UnityEngine;

/// <summary>
/// The player's character. The level content that moves it is not here: it only goes to its spawn
/// point.
/// </summary>
public class PlayerController : MonoBehaviour
{
	protected Transform m_spawnPoint;

	/// <summary>
	/// The player persists across scenes: Game moves it to each level's spawn point, and destroys
	/// it when a level wants none.
	/// </summary>
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	public void SetSpawnPoint(Transform spawnPoint)
	{
		m_spawnPoint = spawnPoint;
	}

	/// <summary>
	/// Moves to the spawn point, and lets that point's SpawnPoint (if it has one) set the camera. A
	/// level without a spawn point, such as the map, leaves the player where it is.
	/// </summary>
	public void Spawn()
	{
		if (null == m_spawnPoint)
		{
			return;
		}
		transform.position = m_spawnPoint.position;
		SpawnPoint point = m_spawnPoint.GetComponent<SpawnPoint>();
		if (null != point)
		{
			point.Spawn();
		}
	}
}
