using System;

/// <summary>
/// How the in-level camera follows the player; a SpawnPoint hands its settings to CameraScrolling.
/// </summary>
[Serializable]
public class CameraSettings
{
}
