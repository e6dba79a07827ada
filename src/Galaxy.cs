using UnityEngine;

/// <summary>
/// A galaxy on the map. Galaxies form a north/south chain; the object's name is the galaxy's key
/// (its saved name and its Language lookup). It owns its stars, and the anchors the camera and the
/// ship go to.
/// </summary>
public class Galaxy : MonoBehaviour
{
	public Galaxy		m_galaxyToNorth;
	public Galaxy		m_galaxyToSouth;
	public Star[]		m_stars;
	public Transform	m_cameraAnchor;
	public Transform	m_shipAnchor;

	public int			m_numJunkToUnlock;
	public bool			m_requiresFlamingJunkToUnlock;

	// The level pack that must be bought to play here; eInvalidChunk needs none.
	public PurchaseManager.GameChunk m_requiredChunk = PurchaseManager.GameChunk.eInvalidChunk;

	// Degrees a second about the view axis.
	public float		m_rotationSpeed = 2.0f;

	public bool IsPlayable()
	{
		if (m_requiredChunk == PurchaseManager.GameChunk.eInvalidChunk)
		{
			return true;
		}
		return Game.Instance().GetPurchasesManager().GetGameChunkPurchased((int)m_requiredChunk);
	}

	public void UpdateRotation()
	{
		transform.Rotate(0.0f, 0.0f, m_rotationSpeed * Time.deltaTime);
	}
}
