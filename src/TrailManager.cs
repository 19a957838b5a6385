using UnityEngine;

/// <summary>
/// Sets the length in time of the speed trail on this object.
/// </summary>
public class TrailManager : MonoBehaviour
{
    public void ReSetTime(float _time)
    {
        TrailRenderer trail = GetComponent<TrailRenderer>();
        if (trail != null)
        {
            trail.time = _time;
        }
    }
}
