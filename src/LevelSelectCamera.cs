using UnityEngine;

/// <summary>
/// On the map's main camera: holds the active galaxy's camera anchor, and moves to it at once or
/// over a given time.
/// </summary>
public class LevelSelectCamera : MonoBehaviour
{
	Vector3	m_anchor;
	Vector3	m_startPos;
	float	m_lerpTime;
	float	m_lerpTimer;
	bool	m_isLerping;

	public void SetCameraAnchor(Vector3 anchor)
	{
		m_anchor = anchor;
	}

	public void LerpToAnchor(float time)
	{
		m_startPos = transform.position;
		m_lerpTime = time;
		m_lerpTimer = 0.0f;
		m_isLerping = true;
	}

	public void MoveToCameraAnchor()
	{
		m_isLerping = false;
		transform.position = m_anchor;
	}

	public bool IsLerpingToAnchor()
	{
		return m_isLerping;
	}

	void Update()
	{
		if (!m_isLerping)
		{
			return;
		}

		m_lerpTimer += Time.deltaTime;
		float t = (m_lerpTime <= 0.0f) ? 1.0f : Mathf.Clamp01(m_lerpTimer / m_lerpTime);
		transform.position = Vector3.Lerp(m_startPos, m_anchor, t);
		if (t >= 1.0f)
		{
			m_isLerping = false;
		}
	}
}
