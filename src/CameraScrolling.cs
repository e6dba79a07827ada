using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The in-level camera. Spawn points push the settings it should follow onto m_settingsStack.
/// </summary>
public class CameraScrolling : MonoBehaviour
{
	public List<CameraSettings> m_settingsStack = new List<CameraSettings>();

	public void PushCameraSettings(CameraSettings settings)
	{
		m_settingsStack.Add(settings);
	}
}
