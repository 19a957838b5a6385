/*
 * Spins the object one degree around its local Y axis every physics step.
 */
using UnityEngine;

public class Rotate : MonoBehaviour
{
    void Start()
    {

    }

    void FixedUpdate()
    {
        RotateSelf();
    }
    /// <summary>
    /// 自动转
    /// </summary>
    private void RotateSelf()
    {
        transform.Rotate(0, 1, 0);
    }
}
