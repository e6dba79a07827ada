/*
 * Marks a place the player can appear, with a facing and optional camera changes applied when
 * Spawn runs. Start lowercases the name and derives the plane from the transform; before that,
 * GetPlane returns a default plane.
 */
using UnityEngine;

public class SpawnPoint :  MonoBehaviour
{
    public string m_spawnPointName;

    public float m_spawningOrientation;

    private Plane m_plane;

    public bool m_useNewCameraSettings;
    public CameraSettings m_spawnCameraSettings;

    public bool m_useCameraOffsets = true;
    /// <summary>
    /// Spawn puts the camera at this point plus the offset, 7 units toward -Z by default.
    /// </summary>
    public Vector3 m_cameraOffset = new Vector3(0,0,-7);

    public string GetSpawnPointName()
    {
        return m_spawnPointName;
    }

    public float GetSpawningOrientation()
    {
        return m_spawningOrientation;
    }

    public Plane GetPlane()
    {
        return m_plane;
    }

    // Use this for initialization
    void Start()
    {
        m_plane = RFMath.CalculatePlaneFromTransform(transform);
        m_spawnPointName = m_spawnPointName.ToLower();
    }

    public void Spawn()
    {
        CameraScrolling rigidCam = Camera.mainCamera.GetComponent<CameraScrolling>();
        
        // Camera settings are pushed only if the main camera has CameraScrolling; the offset move
        // applies either way.
        if (m_useNewCameraSettings && rigidCam != null)
        {
            rigidCam.PushCameraSettings(m_spawnCameraSettings);
        }

        if (m_useCameraOffsets)
        {
            Camera.mainCamera.transform.position = transform.position + m_cameraOffset;
        }
    }
    
    void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position, "SpwnPnt.png");
    }

    /// <summary>
    /// Recomputes the plane so editor changes show before Start. It then draws a cross and a
    /// diamond of radius 2, spanned by world up and Cross(normal, up). A normal pointing straight
    /// up makes that cross product zero, collapsing the left and right arms onto the center.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        m_plane = RFMath.CalculatePlaneFromTransform(transform);
        Gizmos.color = new Color(0.5f, 0.5f, 0, 1);

        float radius = 2;

        Vector3 left = Vector3.Cross(m_plane.normal, Vector3.up);
        Vector3 up = Vector3.up * radius + transform.position;
        Vector3 down = -Vector3.up * radius + transform.position;
        Vector3 right = left * radius + transform.position;
        left = -left * radius + transform.position;


        Gizmos.DrawLine(transform.position, up);
        Gizmos.DrawLine(transform.position, down);
        Gizmos.DrawLine(transform.position, right);
        Gizmos.DrawLine(transform.position, left);

        Gizmos.DrawLine(up, right);
        Gizmos.DrawLine(right, down);
        Gizmos.DrawLine(down, left);
        Gizmos.DrawLine(left, up);
    }
}
