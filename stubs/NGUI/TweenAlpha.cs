// Stand-in for the NGUI kit's TweenAlpha: the current tweened alpha as plain state, no animation.
using UnityEngine;

public class TweenAlpha : MonoBehaviour
{
    public float value = 1f;
}
