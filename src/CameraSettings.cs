using System;
using UnityEngine;

/// <summary>
/// How the in-level camera follows the player.
/// </summary>
[Serializable]
public class CameraSettings
{
	public float m_distance = 7.0f;
	public Vector3 m_offset = Vector3.zero;
}
