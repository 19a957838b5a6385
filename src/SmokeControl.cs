using UnityEngine;

/// <summary>
/// Smoke left behind by a dead plane; it removes itself after mLifeTime seconds.
/// </summary>
public class SmokeControl : MonoBehaviour
{
    public float mLifeTime = 5f;

    /// <summary>
    /// Called once the smoke is detached from its plane.
    /// </summary>
    public void SetDestoy()
    {
        Destroy(gameObject, mLifeTime);
    }
}
