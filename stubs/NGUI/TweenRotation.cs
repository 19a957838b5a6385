// Stand-in for the NGUI kit's TweenRotation: the target angles and play direction as plain state, no animation.
using UnityEngine;

public class TweenRotation : MonoBehaviour
{
    public Vector3 to;

    /// <summary>
    /// Whether the last Play played forward (turning toward `to`); false plays it back.
    /// </summary>
    public bool playForward;

    public void Play(bool _forward)
    {
        playForward = _forward;
    }
}
