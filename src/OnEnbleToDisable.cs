/*
 * Deactivates its GameObject mTime seconds (0.1 by default) after every enable, through a
 * name-based Invoke.
 */
using UnityEngine;

public class OnEnbleToDisable : MonoBehaviour
{
    //生效消失时间
    public float mTime = 0.1f;
    void OnEnable()
    {
        Invoke("SetOnDisable", mTime);
    }

    private void SetOnDisable()
    {
        gameObject.SetActive(false);
    }
}
