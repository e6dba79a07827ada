/*
 * Creates the player from a prefab, places it at a spawn point, and can later respawn that same
 * player elsewhere.
 */
using UnityEngine;

public class PlayerSpawnManager : MonoBehaviour {
	
	public GameObject m_playerPrefab;
	private PlayerController m_player;
	// Use this for initialization
	public void Init () {
		
	}
	
	public PlayerController SpawnNewPlayer(Transform spawnPoint){
		GameObject player = (GameObject)Object.Instantiate(m_playerPrefab);
		m_player = player.GetComponent<PlayerController>();
		m_player.SetSpawnPoint(spawnPoint);
		m_player.Spawn();
		return m_player;
	}

	public void MoveToSpawnPoint(Transform spawnpoint){
		// False before the first spawn or after the player is destroyed, so nothing happens then.
		if(m_player){
			m_player.SetSpawnPoint(spawnpoint);
			m_player.Spawn();
		}
	}
}
