/*
 * Deactivates its GameObject mTime seconds (0.5 by default) after each enable, through Invoke.
 */
using UnityEngine;

public class GameObjetOnEnable : MonoBehaviour
{
    public float mTime = 0.5f;

    void OnEnable()
    {
        Invoke("OnEnableNo", mTime);

    }
    private void OnEnableNo()
    {
        gameObject.SetActive(false);
    }
}
