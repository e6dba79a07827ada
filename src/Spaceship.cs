using UnityEngine;

/// <summary>
/// The ship on the galaxy map. It flies between galaxy anchors and planets, each trip taking
/// m_travelTime seconds.
/// </summary>
public class Spaceship : MonoBehaviour
{
	enum State
	{
		Idle,
		TravelingToGalaxy,
		TravelingToPlanet,
		ReturningFromPlanet
	}

	public float	m_travelTime = 1.0f;

	State			m_currState = State.Idle;
	Vector3			m_startPos;
	Vector3			m_destPos;
	float			m_travelTimer;

	public void MoveToNewGalaxy(Vector3 anchor)
	{
		StartTrip(transform.position, anchor, State.TravelingToGalaxy);
	}

	/// <summary>
	/// Snaps to the anchor, unless a return from a planet is under way: GalaxySelection calls this
	/// right after starting the return, and then waits on IsRetuningFromPlanet().
	/// </summary>
	public void SetupAtNewGalaxy(Vector3 anchor)
	{
		if (m_currState != State.ReturningFromPlanet)
		{
			m_currState = State.Idle;
			transform.position = anchor;
		}
	}

	public void MoveToPlanet(Vector3 planet)
	{
		StartTrip(transform.position, planet, State.TravelingToPlanet);
	}

	public void StartInPlanet(Vector3 planet)
	{
		m_currState = State.Idle;
		transform.position = planet;
	}

	public void ReturnFromPlanet(Vector3 anchor, Vector3 planet)
	{
		StartTrip(planet, anchor, State.ReturningFromPlanet);
	}

	public bool IsTravelingToPlanet()
	{
		return m_currState == State.TravelingToPlanet;
	}

	public bool IsRetuningFromPlanet()
	{
		return m_currState == State.ReturningFromPlanet;
	}

	void StartTrip(Vector3 from, Vector3 to, State travelState)
	{
		m_startPos = from;
		m_destPos = to;
		m_travelTimer = 0.0f;
		m_currState = travelState;
		transform.position = from;
	}

	void Update()
	{
		if (m_currState == State.Idle)
		{
			return;
		}

		m_travelTimer += Time.deltaTime;
		float t = (m_travelTime <= 0.0f) ? 1.0f : Mathf.Clamp01(m_travelTimer / m_travelTime);
		transform.position = Vector3.Lerp(m_startPos, m_destPos, t);
		if (t >= 1.0f)
		{
			m_currState = State.Idle;
		}
	}
}
