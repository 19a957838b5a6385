using UnityEngine;

/// <summary>
/// Keeps m_OnVisible telling whether this object is inside the main camera's view.
/// </summary>
public class CheckVisible : MonoBehaviour
{
    public bool m_OnVisible;

    void Update()
    {
        Camera cam = Camera.main;
        if (cam == null)
        {
            m_OnVisible = false;
            return;
        }
        // Viewport x and y run 0..1 across the screen; z is the depth in front of the camera.
        Vector3 p = cam.WorldToViewportPoint(transform.position);
        m_OnVisible = p.z > 0 && p.x >= 0 && p.x <= 1 && p.y >= 0 && p.y <= 1;
    }
}
