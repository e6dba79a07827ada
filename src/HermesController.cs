using UnityEngine;

/// <summary>
/// The game's player controller, with power-ups that are switched off at each level start.
/// </summary>
public class HermesController : PlayerController
{
	public bool m_powerupsActive;

	public void DeActivateAllPowerups()
	{
		m_powerupsActive = false;
	}
}
