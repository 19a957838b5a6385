/*
 * Turns the object one degree about its local Z axis on each fixed update, not scaled by time.
 */
using UnityEngine;

public class Rotatelxj : MonoBehaviour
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
        transform.Rotate(0, 0, 1);
    }
}
